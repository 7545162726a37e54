/*
 * Builds and runs paged SELECT queries, ordered by key descending, against the configured
 * Enterprise Library database. The constructor fixes table, key, column list, page size and page
 * index, and immediately generates two SQL templates: a page query and an unpaged query. Both
 * templates contain a ConditionS placeholder and use either SQL Server or ROW_NUMBER syntax,
 * depending on Conn.IsSQLServerDB. Callers add named parameters, then call Execute2DataView or
 * Execute2DataTable with a WHERE fragment. The fragment replaces the placeholder, the stored
 * parameters are bound to a fresh command, and the total match count is left in RecordTotalNum.
 */
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Collections.Generic;

namespace RENRELOR.Base.Paper
{
    /// <summary>
    /// CustomPager分页功能
    /// </summary>
    public class DataPager
    {
         #region "内部成员变量"

         /// <summary>
         /// Database handle plus the command from the latest execution. Each execute call replaces
         /// _dbcmd, and the output parameter is read from that latest command.
         /// </summary>
         Database _db;
         DbCommand _dbcmd;

         /// <summary>
         /// Parameters bound to every command this instance runs, keyed by name. They persist
         /// across executions until the dictionary is replaced.
         /// </summary>
         Dictionary<string, ParameterInfo> m_paramInfo = new Dictionary<string, ParameterInfo>();

         /// <summary>
         /// Page query and unpaged query templates. Both contain the literal ConditionS wherever
         /// the WHERE condition belongs.
         /// </summary>
         string m_PageSql;
         string m_TableName;
         string m_KeyId;
         string m_Fields;
         string m_AbsoluteCountSQL;
         #endregion 内部成员变量

        /// <summary>
        /// 按表、主键、字段和分页大小、页码生成分页SQL
        /// </summary>
        public DataPager(string TableName, string KeyId, string Fields, int PageSize, int PageIndex)
        {
            // The connection comes from Conn.GetConnectionStringName, and the SQL is built
            // immediately, so a different page size or index needs a new instance.
            _db = new DatabaseProviderFactory().Create(Conn.GetConnectionStringName());
            m_TableName = TableName;
            m_KeyId = KeyId;
            m_Fields = Fields;
            SetTotalSql(PageSize, PageIndex);
        }

        #region "属性"
         /// <summary>
         /// 查询的总记录数
         /// </summary>
         public int RecordTotalNum;

         /// <summary>
        /// 传入的参数 用于执行SQL 中的参数化
        /// </summary>
         public Dictionary<string, ParameterInfo> TotalParameter
         {
             get { return m_paramInfo; }
             // The setter replaces the whole dictionary, so parameters added earlier through the
             // Add2Parameter methods are discarded.
             set { m_paramInfo = value; }
         }
        #endregion 属性

        #region "内部的只读函数"


        public bool IsSQLServerDB()
        {
            return Conn.IsSQLServerDB(this._db);
        }

        #region "构造SQL"
        /// <summary>
        /// Converts a 1-based page index into an inclusive row range. With pageSize 10 and
        /// pageIndex 3, intStart is 21 and intOver is 30.
        /// </summary>
        internal void SetTotalSql(int pageSize, int pageIndex)
        {
            //initialize variable
            int intStart = pageSize * (pageIndex - 1) + 1;
            int intOver = pageSize * (pageIndex);
            if (Conn.IsSQLServerDB(_db))
            {
                // SQL Server batch. The first statement stores the match count in the @TotalNum
                // output parameter. The second takes the top pageSize rows whose key is not among
                // the first intStart-1 keys in descending order, e.g. TOP 10 excluding TOP 20 for
                // page 3.
                m_PageSql = "SELECT @TotalNum = COUNT(*) FROM " + m_TableName + " WHERE ConditionS; "
                        + " SELECT Top " + pageSize
                        + "   " + m_Fields + " "
                        + "  FROM " + m_TableName + " "
                        + "  WHERE ConditionS AND " + m_KeyId + " "
                        + "  NOT IN "
                        + "   (SELECT  TOP " + (intStart - 1) + "  " + m_KeyId + " FROM " + m_TableName + " WHERE ConditionS ORDER BY " + m_KeyId + " DESC";

                m_PageSql += " ) ORDER BY " + m_KeyId + " DESC";
            }
            else
            {
                // Other databases: ROW_NUMBER over key descending numbers the matching rows, and
                // COUNT(*) OVER() repeats the total on each row as TotalNum. The outer filter
                // keeps RowNumber from intStart through intOver inclusive.
                m_PageSql = "SELECT *"
                + "  FROM ("
                + "  SELECT ROW_NUMBER() OVER(ORDER BY " + m_KeyId + " DESC) AS RowNumber, COUNT(*) OVER() AS TotalNum," + m_Fields + " FROM " + m_TableName + " WHERE ConditionS"

                + "  ) "
                + "  AS Result "
                + "  WHERE RowNumber BETWEEN   " + intStart + "   and  " + intOver + "";
                m_PageSql = m_PageSql + " order by RowNumber";

            }
            if (Conn.IsSQLServerDB(_db))
            {
                // Unpaged query returning every matching row in the same key-descending order,
                // without a count.
                m_AbsoluteCountSQL = @" SELECT "
                        + "   " + m_Fields + " "
                        + "  FROM " + m_TableName + " WHERE ConditionS ORDER BY " + m_KeyId + " DESC";

            }
            else
            {
                // This form adds a RowNumber column and orders by it, which keeps the same
                // sequence as the paged query.
                m_AbsoluteCountSQL = 
                        @"SELECT ROW_NUMBER() OVER(ORDER BY " + m_KeyId + " DESC) AS RowNumber," + m_Fields + " FROM " + m_TableName + " WHERE ConditionS order by RowNumber";
                
            }
        }
        #endregion "构造SQL"


        #region "传入参数"
        /// <summary>
        /// 传入boolean 型参数 用于SQL参数化 防止注入
        /// </summary>
        /// <param name="Name">参数名</param>
        /// <param name="Value">参数值</param>
        public void Add2Parameter_Boolean(string Name, object Value)
        {
            ParameterInfo p = new ParameterInfo(Name, DbType.Boolean, Value);

            // Dictionary.Add throws ArgumentException when Name is already present, so each name
            // can be added only once per instance. The same applies to every Add2Parameter method.
            m_paramInfo.Add(Name, p);
        }
        /// <summary>
        /// 传入Double 型参数 用于SQL参数化 防止注入
        /// </summary>
        /// <param name="Name">参数名</param>
        /// <param name="Value">参数值</param>
        public void Add2Parameter_Double(string Name, object Value)
        {
            ParameterInfo p = new ParameterInfo(Name, DbType.Double, Value);

            m_paramInfo.Add(Name, p);
        }
        /// <summary>
        /// 传入decimal 型参数 用于SQL参数化 防止注入
        /// </summary>
        /// <param name="Name">参数名</param>
        /// <param name="Value">参数值</param>
        public void Add2Parameter_Decimal(string Name, object Value)
        {
            ParameterInfo p = new ParameterInfo(Name, DbType.Decimal, Value);

            m_paramInfo.Add(Name, p);
        }
        /// <summary>
        /// 传入string型参数 用于SQL参数化 防止注入
        /// </summary>
        /// <param name="Name">参数名</param>
        /// <param name="Value">参数值</param>
        public void Add2Parameter_String(string Name, object Value)
        {
            ParameterInfo p = new ParameterInfo(Name, DbType.String, Value);

            m_paramInfo.Add(Name, p);
        }

        /// <summary>
        /// 传入DateTime型参数 用于SQL参数化 防止注入
        /// </summary>
        /// <param name="Name">参数名</param>
        /// <param name="Value">参数值</param>
        public void Add2Parameter_DateTime(string Name, object Value)
        {
            ParameterInfo p = new ParameterInfo(Name, DbType.DateTime, Value);

            m_paramInfo.Add(Name, p);
        }
        /// <summary>
        /// 传入Int32型参数 用于SQL参数化 防止注入
        /// </summary>
        /// <param name="Name">参数名</param>
        /// <param name="Value">参数值</param>
        public void Add2Parameter_Int32(string Name, object Value)
        {
            ParameterInfo p = new ParameterInfo(Name, DbType.Int32, Value);

            m_paramInfo.Add(Name, p);
        }

        /// <summary>
        /// 传入参数
        /// </summary>
        /// <param name="Name">参数名</param>
        /// <param name="dType">参数数据类型</param>
        /// <param name="Value">参数值</param>
        public void Add2Parameter(string Name, DbType dType, object Value)
        {
            // General form of the typed helpers above. Name must match the parameter name used in
            // the WHERE fragment passed to the execute methods.
            ParameterInfo p = new ParameterInfo(Name, dType, Value);

            m_paramInfo.Add(Name, p);
        }
        #endregion 传入参数


        #region "SQL操作方法"
        /// <summary>
        /// 添加输出参数
        /// </summary>
        /// <param name="param">参数名</param>
        /// <param name="dtype">参数数据类型</param>
        void AddOutParameter(string param, DbType dtype)
        {
            // Registers an output parameter with size 0 on the current command, so _dbcmd must
            // already be created for this execution.
            _db.AddOutParameter(_dbcmd, param, dtype, 0);
        }
        /// <summary>
        /// 取得输出参数
        /// </summary>
        /// <param name="param">参数名</param>
        /// <returns>参数值</returns>
        object GetOutParameterValue(string param)
        {
            return _db.GetParameterValue(_dbcmd, param);
        }
        #endregion

        #region "内部的执行SQL的方法"

        DataSet Execute2AllDataSet(string strWhere)
        {
            // A blank condition becomes 1=1, so the placeholder always yields valid SQL.
            if (strWhere.Trim() == "")
                strWhere = "1=1";

            if (!Conn.IsSQLServerDB(_db))
            {
                // Every occurrence of the text datetime in the condition, wherever it appears,
                // becomes date.
                strWhere = strWhere.Replace("datetime", "date");
            }
            // Replace substitutes every ConditionS occurrence, three of them in the SQL Server
            // batch. One condition and one set of parameters therefore filter both the count and
            // the page.
            _dbcmd = _db.GetSqlStringCommand(m_PageSql.Replace("ConditionS", strWhere));
            // The output parameter is added in both dialects, but only the SQL Server batch
            // assigns it.
            AddOutParameter("@TotalNum", DbType.Int32);
            foreach (KeyValuePair<string, ParameterInfo> param in m_paramInfo)
            {
                _db.AddInParameter(_dbcmd, param.Value.Name, param.Value.DataType, param.Value.DataValue);
            }
            DataSet ds = _db.ExecuteDataSet(_dbcmd);
            // On SQL Server this reads the COUNT assigned to @TotalNum. Convert2Int returns 0 for
            // a null or DBNull value.
            RecordTotalNum = ConvertOp.Convert2Int(GetOutParameterValue("TotalNum"));
            //无输出参数的数据库从行中取总数,页外无行时另行统计
            if (ds.Tables[0].Rows.Count == 0 && !Conn.IsSQLServerDB(_db))
                RecordTotalNum = ExcuteSQL2ALl(strWhere).Count;
      

            // RecordTotalNum is set as a side effect, so it is meaningful only after this call.
            return ds;
        }

        /// <summary>
        /// 执行生成分页SQL 查询  返回DataView
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataView ExcuteSQL2ALl(string strWhere)
        {
            // Same condition handling and parameter binding as the paged path, but with no output
            // parameter, so RecordTotalNum is left untouched.
            if (strWhere.Trim() == "")
                strWhere = "1=1";
            if (!Conn.IsSQLServerDB(_db))
            {
                strWhere = strWhere.Replace("datetime", "date");
            }
            _dbcmd = _db.GetSqlStringCommand(m_AbsoluteCountSQL.Replace("ConditionS", strWhere));
            foreach (KeyValuePair<string, ParameterInfo> param in m_paramInfo)
            {
                _db.AddInParameter(_dbcmd, param.Value.Name, param.Value.DataType, param.Value.DataValue);
            }
            DataSet ds = _db.ExecuteDataSet(_dbcmd);
                       
            // The number of rows in this view is the total number of matching rows, which is why
            // the paged path uses it as a fallback count.
            return ds.Tables[0].DefaultView;

        }



        /// <summary>
        /// 执行分页查询 返回DataView
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataView Execute2DataView(string strWhere)
        {
            // Both public paged entry points go through Execute2AllDataSet, so each call reruns
            // the query and refreshes RecordTotalNum.
            return Execute2AllDataSet(strWhere).Tables[0].DefaultView;
            
        }


        /// <summary>
        /// 执行分页查询 返回DataTable
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable Execute2DataTable(string strWhere)
        {
            return Execute2AllDataSet(strWhere).Tables[0];
        }
        #endregion

        #endregion 内部的只读函数

    }

}
