/*
 * Holds one named, typed query parameter value as a serializable object; for serialization to
 * succeed, DataValue must itself be serializable.
 */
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

        public ParameterInfo(string strName, DbType dType, object oValue)
        {
            // A null name throws here. Only the constructor lowercases, and the Name setter below
            // stores values unchanged.
            _Name = strName.ToLower();
            _DataType = dType;
            _DataValue = oValue;
        }

        /// <summary>
        /// 格式化参数名称
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        public DbType DataType
        {
            get { return _DataType; }
            set { _DataType = value; }
        }

        /// <summary>
        /// 参数的值
        /// </summary>
        public object DataValue
        {
            get { return _DataValue; }
            set { _DataValue = value; }
        }
    }
}
