using System;
using System.Data;

namespace RENRELOR.Base.Paper
{
    [Serializable]
    public class ParameterInfo
    {
        private string _Name;
        private DbType _DataType;
        private object _DataValue;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ParameterInfo(string strName, DbType dType, object oValue)
        {
            _Name = strName.ToLower();
            _DataType = dType;
            _DataValue = oValue;
        }

        /// <summary>
        /// 格式化参数名称
        /// </summary>
        public string Name
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _Name; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _Name = value; }
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        public DbType DataType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _DataType; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _DataType = value; }
        }

        /// <summary>
        /// 参数的值
        /// </summary>
        public object DataValue
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _DataValue; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _DataValue = value; }
        }
    }
}
