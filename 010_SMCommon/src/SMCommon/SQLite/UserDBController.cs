using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using talnenia.Common;

namespace talnenia.Controller.SQLite
{
    /// <summary>
    /// The user store: tables of ControllerTables kept in one DataSet, saved as XML in the app data folder
    /// (ControllerConstants.UserDBFileName) under a named mutex. Name/value tables have the columns Id, Setting and
    /// Value; the history table has the HistoryColumns. The user settings tables (UserSettingsTable, UserDataTable)
    /// are the user settings file itself (Settings.UserData), so both ways of reading a setting see one value.
    /// </summary>
    public class UserDBController : DBController
    {
        private static readonly Lazy<UserDBController> instance = new Lazy<UserDBController>(() => new UserDBController());
        private static readonly string[] HistoryColumnNames = { "ToolID", "ToolName", "ItemsCount", "Type", "TimeStamp", "ActionDescr" };
        private readonly Mutex _dbMutex;
        private DataSet _dataSet = new DataSet("UserDB");

        private UserDBController()
        {
            string name = "Global\\SM" + ControllerConstants.UserDBFileName;
            if (!Mutex.TryOpenExisting(name, out _dbMutex))
            {
                _dbMutex = new Mutex(false, name);
            }
        }

        public static UserDBController Instance => instance.Value;

        private static string DatabaseFile => Path.Combine(AppProperties.Instance.AppDataFolder, ControllerConstants.UserDBFileName);

        /// <summary>
        /// The name/value tables of the store, as they are when asked.
        /// </summary>
        public LegacyUserData UserData => new LegacyUserData { StartupOptimizerKeepOnTable = ReadNameValues(ControllerTables.StartupOptimizerKeepOnTable) };

        /// <summary>
        /// The history rows read by PrepareHistory, oldest first (the screens reverse them); SaveHistory writes them back.
        /// </summary>
        public HistoryTable HistoryTable { get; } = new HistoryTable();

        /// <summary>
        /// The undo tables, read when the value is asked.
        /// </summary>
        public Lazy<UndoTables> UndoData => new Lazy<UndoTables>(() => new UndoTables { RegistrySafetyNet = ReadNameValues(ControllerTables.RegistrySafetyNet) });

        #region Name/value tables

        public string SelectValue(string table, string key)
        {
            if (IsUserSettings(table))
            {
                object value = Settings.UserData.GetProperty<object>(null, key);
                PropertyInfo property = typeof(UserData).GetProperty(key);
                if (value == null && property != null && property.GetMethod != null && property.GetIndexParameters().Length == 0)
                {
                    value = property.GetValue(Settings.UserData);
                }
                return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
            }
            DataRow row = Access(false, () => FindRow(table, key));
            return row == null ? string.Empty : row[ControllerConstants.Value_Column].ToString();
        }

        public bool SelectBoolValue(string table, string key)
        {
            bool value;
            return bool.TryParse(SelectValue(table, key), out value) && value;
        }

        /// <summary>
        /// Stores the value under the key; the row of an existing key is replaced.
        /// </summary>
        public void InsertValue(string table, string key, object value, bool replace = true)
        {
            if (IsUserSettings(table))
            {
                Settings.UserData.SetProperty(Convert.ToString(value, CultureInfo.InvariantCulture), key);
                return;
            }
            if (table == ControllerTables.RegistrySafetyNet)
            {
                AddSafetyNetEntry(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            Access(true, () =>
            {
                DataRow row = FindRow(table, key);
                if (row == null)
                {
                    row = GetTable(table).NewRow();
                    row[ControllerConstants.Name_Column] = key;
                    GetTable(table).Rows.Add(row);
                }
                row[ControllerConstants.Value_Column] = Convert.ToString(value, CultureInfo.InvariantCulture);
                return row;
            });
        }

        /// <summary>
        /// A registry repair's backup is also a SafetyNet entry: the tool result by time stamp in Settings.UndoData, with
        /// the action, tool name and tool id the SafetyNet list shows.
        /// </summary>
        private static void AddSafetyNetEntry(string toolResult)
        {
            try
            {
                JObject entry = JObject.Parse(toolResult);
                entry["ActionName"] = entry["action_descr"];
                entry["ToolName"] = entry["display_name"] ?? entry["tool_name"];
                entry["ToolID"] = entry["tool_id"];
                Settings.UndoData.SetProperty(entry.ToString(Formatting.None), Utils.DateTimeNow.Ticks.ToString());
            }
            catch (JsonException)
            {
            }
        }

        public void DeleteValue(string table, string key)
        {
            if (IsUserSettings(table))
            {
                Settings.UserData.SetProperty<object>(null, key);
                return;
            }
            Access(true, () =>
            {
                FindRow(table, key)?.Delete();
                return (DataRow)null;
            });
        }

        #endregion

        #region Prepared tables

        /// <summary>
        /// Reads the user settings again (other programs write them).
        /// </summary>
        public void PrepareUserData()
        {
            Settings.UserData.ReloadData();
        }

        public void PrepareHistory()
        {
            HistoryTable.Data = Access(false, () => GetHistoryTable().Rows.Cast<DataRow>()
                .Select(r => new HistoryColumns
                {
                    ToolID = r["ToolID"].ToString(),
                    ToolName = r["ToolName"].ToString(),
                    ItemsCount = r["ItemsCount"].ToString(),
                    Type = r["Type"].ToString(),
                    TimeStamp = r["TimeStamp"].ToString(),
                    ActionDescr = r["ActionDescr"].ToString()
                }).ToArray());
        }

        public void SaveHistory()
        {
            HistoryColumns[] data = HistoryTable.Data ?? new HistoryColumns[0];
            Access(true, () =>
            {
                GetHistoryTable().Clear();
                foreach (HistoryColumns item in data)
                {
                    AddHistoryRow(item.ToolID, item.ToolName, item.ItemsCount, item.Type, item.TimeStamp, item.ActionDescr);
                }
                return data.Length;
            });
        }

        /// <summary>
        /// Adds a history row; the oldest rows past ControllerConstants.HistoryLimit are dropped.
        /// </summary>
        public void InsertHistory(string toolId, string toolName, string itemsCount, string type, string timeStamp, string actionDescr)
        {
            Access(true, () =>
            {
                AddHistoryRow(toolId, toolName, itemsCount, type, timeStamp, actionDescr);
                DataTable history = GetHistoryTable();
                while (history.Rows.Count > ControllerConstants.HistoryLimit)
                {
                    history.Rows.RemoveAt(0);
                }
                return history.Rows.Count;
            });
        }

        #endregion

        #region Store

        private static bool IsUserSettings(string table)
        {
            return table == ControllerTables.UserSettingsTable || table == ControllerTables.UserDataTable;
        }

        private NameValueColumns[] ReadNameValues(string table)
        {
            return Access(false, () => _dataSet.Tables.Contains(table)
                ? _dataSet.Tables[table].Rows.Cast<DataRow>().Select(r => new NameValueColumns
                {
                    Name = r[ControllerConstants.Name_Column].ToString(),
                    Value = r[ControllerConstants.Value_Column].ToString()
                }).ToArray()
                : new NameValueColumns[0]);
        }

        private DataRow FindRow(string table, string key)
        {
            return _dataSet.Tables.Contains(table)
                ? _dataSet.Tables[table].Rows.Cast<DataRow>().FirstOrDefault(r => r[ControllerConstants.Name_Column].ToString() == key)
                : null;
        }

        private DataTable GetTable(string table)
        {
            if (!_dataSet.Tables.Contains(table))
            {
                DataTable created = _dataSet.Tables.Add(table);
                DataColumn id = created.Columns.Add(ControllerTables.TableId, typeof(int));
                id.AutoIncrement = true;
                id.AutoIncrementSeed = 1;
                created.Columns.Add(ControllerConstants.Name_Column, typeof(string));
                created.Columns.Add(ControllerConstants.Value_Column, typeof(string));
            }
            return _dataSet.Tables[table];
        }

        private DataTable GetHistoryTable()
        {
            if (!_dataSet.Tables.Contains(ControllerTables.HistoryTable))
            {
                DataTable created = _dataSet.Tables.Add(ControllerTables.HistoryTable);
                foreach (string column in HistoryColumnNames)
                {
                    created.Columns.Add(column, typeof(string));
                }
            }
            return _dataSet.Tables[ControllerTables.HistoryTable];
        }

        private void AddHistoryRow(params object[] values)
        {
            GetHistoryTable().Rows.Add(values);
        }

        /// <summary>
        /// Reads the store, runs the action, and saves the store when it changes it.
        /// </summary>
        private T Access<T>(bool write, Func<T> action)
        {
            try
            {
                _dbMutex.WaitOne();
            }
            catch (AbandonedMutexException)
            {
            }
            try
            {
                DataSet dataSet = new DataSet("UserDB");
                if (File.Exists(DatabaseFile))
                {
                    dataSet.ReadXml(DatabaseFile, XmlReadMode.ReadSchema);
                }
                _dataSet = dataSet;
                T result = action();
                if (write)
                {
                    _dataSet.AcceptChanges();
                    Directory.CreateDirectory(Path.GetDirectoryName(DatabaseFile));
                    _dataSet.WriteXml(DatabaseFile, XmlWriteMode.WriteSchema);
                }
                return result;
            }
            finally
            {
                _dbMutex.ReleaseMutex();
            }
        }

        #endregion
    }

    /// <summary>
    /// The undo tables of the user store.
    /// </summary>
    public class UndoTables
    {
        public NameValueColumns[] RegistrySafetyNet { get; set; }
    }
}
