/*
 * Keeps at most one open SQLite connection and runs commands on it under a per-instance lock.
 * Connect switches files by closing the current connection and opening the new one. The schema
 * scripts run the first time a path is seen in the process. The query, non-query and batch methods
 * all need a prior Connect, and they rewrite Access-style "delete * from" before running.
 * Parameter values are bound by position as @p0, @p1 and so on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using ICSharpCode.Core;
using Mono.Data.Sqlite;

namespace TORTAVIA.NetView.LocalDBService
{
    /// <summary>
    /// 本地数据库（SQLite文件）的连接和命令执行。同一时刻只连接一个文件：连接另一个文件时先断开当前的。
    /// 文件不存在时新建，并执行 BasicDBService.Schema 中的建表语句。
    /// </summary>
    public class LocalDBService
    {
        readonly object lockObject = new object();
        SqliteConnection m_Connection;
        string m_FilePath;

        /// <summary>
        /// 本进程中已经执行过建表语句的文件。
        /// </summary>
        static readonly List<string> m_InitializedFiles = new List<string>();

        /// <summary>
        /// Access 写法的 "delete * from" 在 SQLite 中写作 "delete from"。
        /// </summary>
        static readonly Regex m_DeleteAll = new Regex(@"^\s*delete\s+\*\s+from\b", RegexOptions.IgnoreCase);

        static string FullPath(string filePath)
        {
            // Relative paths resolve against the current directory, so "LocalDB.db3" and
            // ".\LocalDB.db3" give the same key for comparison and initialization.
            return Path.GetFullPath(filePath);
        }

        /// <summary>
        /// 连接指定的数据库文件，已经连接该文件时什么也不做。
        /// </summary>
        public void Connect(string filePath)
        {
            lock (lockObject)
            {
                string path = FullPath(filePath);
                if (m_Connection != null && m_FilePath == path)
                {
                    return;
                }
                // Runs inside the outer lock, and the lock is reentrant, so Terminate can take it
                // again.
                Terminate();

                string dir = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                // The connection is stored only after Open succeeds, so a failed open leaves the
                // service disconnected.
                SqliteConnection connection = new SqliteConnection("Data Source=" + path + ";Version=3;");
                connection.Open();
                m_Connection = connection;
                m_FilePath = path;

                lock (m_InitializedFiles)
                {
                    // If a schema script throws, the path is not recorded while the connection
                    // stays open, so all the scripts run again on the next Connect to that path.
                    if (!m_InitializedFiles.Contains(path))
                    {
                        foreach (string sql in BasicDBService.Schema)
                        {
                            using (SqliteCommand cmd = new SqliteCommand(sql, m_Connection))
                            {
                                cmd.ExecuteNonQuery();
                            }
                        }
                        m_InitializedFiles.Add(path);
                    }
                }
                LoggingService.Debug("连接本地数据库：" + path);
            }
        }

        /// <summary>
        /// 当前是否连接着指定的数据库文件。
        /// </summary>
        public bool CheckedConnected(string filePath)
        {
            lock (lockObject)
            {
                // Compares full paths, so relative and absolute forms of the same path match.
                return m_Connection != null && m_FilePath == FullPath(filePath);
            }
        }

        /// <summary>
        /// 断开当前的连接。
        /// </summary>
        public void Terminate()
        {
            lock (lockObject)
            {
                if (m_Connection != null)
                {
                    m_Connection.Close();
                    m_Connection.Dispose();
                    m_Connection = null;
                    m_FilePath = null;
                }
            }
        }

        SqliteCommand CreateCommand(string cmdText, object[] values)
        {
            // Every caller already holds lockObject, and this helper never takes the lock itself.
            if (m_Connection == null)
            {
                throw new InvalidOperationException("本地数据库未连接。");
            }
            // Only a leading delete is rewritten: "DELETE * FROM Alarm" becomes "delete from
            // Alarm", and the rest of the text is unchanged.
            SqliteCommand cmd = new SqliteCommand(m_DeleteAll.Replace(cmdText, "delete from"), m_Connection);
            if (values != null)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // Value i is bound as @pi, so two values give @p0 and @p1; a null value
                    // becomes DBNull.
                    cmd.Parameters.Add(new SqliteParameter("@p" + i, values[i] ?? DBNull.Value));
                }
            }
            return cmd;
        }

        /// <summary>
        /// 执行查询，返回结果表，列名为查询的列名。
        /// </summary>
        public DataTable ExeCommandReader(string cmdText)
        {
            // The null array reaches CreateCommand as no parameters.
            return ExeCommandReader(cmdText, null);
        }

        /// <summary>
        /// 执行带参数的查询，values 依次对应 SQL 中的 @p0、@p1…
        /// </summary>
        public DataTable ExeCommandReader(string cmdText, params object[] values)
        {
            lock (lockObject)
            {
                using (SqliteCommand cmd = CreateCommand(cmdText, values))
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    DataTable table = new DataTable();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // Every column is typed object, so values keep whatever type the reader
                        // returns. Duplicate column names in the query would make Columns.Add
                        // throw.
                        table.Columns.Add(reader.GetName(i), typeof(object));
                    }
                    // One buffer is reused for every row, and Rows.Add copies its values into a
                    // new DataRow.
                    object[] row = new object[reader.FieldCount];
                    while (reader.Read())
                    {
                        reader.GetValues(row);
                        table.Rows.Add(row);
                    }
                    return table;
                }
            }
        }

        /// <summary>
        /// 执行非查询命令，返回受影响的行数。
        /// </summary>
        public int ExeCommandNoQuery(string cmdText)
        {
            return ExeCommandNoQuery(cmdText, null);
        }

        /// <summary>
        /// 执行带参数的非查询命令，values 依次对应 SQL 中的 @p0、@p1…
        /// </summary>
        public int ExeCommandNoQuery(string cmdText, params object[] values)
        {
            lock (lockObject)
            {
                using (SqliteCommand cmd = CreateCommand(cmdText, values))
                {
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// 在一个事务中依次执行多条命令，返回受影响的总行数；有一条失败时全部回滚。
        /// </summary>
        public int ExeCommandNoQuery(IList<string> cmdTexts)
        {
            lock (lockObject)
            {
                if (m_Connection == null)
                {
                    throw new InvalidOperationException("本地数据库未连接。");
                }
                int count = 0;
                // Disposing the transaction without Commit, which happens when a command throws,
                // is what undoes the earlier commands.
                using (SqliteTransaction tran = m_Connection.BeginTransaction())
                {
                    foreach (string cmdText in cmdTexts)
                    {
                        using (SqliteCommand cmd = CreateCommand(cmdText, null))
                        {
                            cmd.Transaction = tran;
                            // Each command runs in the transaction with no parameters, and the
                            // counts add up, so commands affecting 2 and 3 rows give 5.
                            count += cmd.ExecuteNonQuery();
                        }
                    }
                    tran.Commit();
                }
                return count;
            }
        }
    }
}
