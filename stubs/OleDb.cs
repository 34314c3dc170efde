// Stand-in for the Jet dBASE IV and Visual FoxPro OLE DB providers, which don't exist off Windows
// (Mono's own System.Data.OleDb throws NotImplementedException). Only the members the program
// calls are here. They do the real work on dBASE files (version 3, character fields) in the
// folder that the connection string's Data Source names: CREATE TABLE writes an empty table and
// INSERT INTO appends one record with the positional '?' parameters. Spider.csproj compiles this
// file only where the OS is not Windows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
    /// <summary>
    /// The library's OleDbException has no public constructor and carries an Errors collection.
    /// This stub takes only a message.
    /// </summary>
    public sealed class OleDbException : Exception
    {
        public OleDbException(string message) : base(message) { }
    }

    public sealed class OleDbParameterCollection
    {
        internal readonly List<object> Values = new List<object>();

        public void Clear()
        {
            Values.Clear();
        }

        /// <summary>
        /// Unlike the library's AddWithValue, which returns the new OleDbParameter, this stub
        /// returns the value itself and drops the name. Only the order of the calls counts, because
        /// INSERT binds the values to its '?' marks by position.
        /// </summary>
        public object AddWithValue(string parameterName, object value)
        {
            Values.Add(value);
            return value;
        }
    }

    public sealed class OleDbConnection : IDisposable
    {
        private readonly string connectionString;
        internal string Folder;

        public OleDbConnection(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// Only the Data Source entry of the connection string is read, and it must name an
        /// existing folder. The Provider and all other keys are ignored here, where the real
        /// connection would load the named provider.
        /// </summary>
        public void Open()
        {
            if (String.IsNullOrEmpty(connectionString))
            {
                throw new InvalidOperationException("The ConnectionString property has not been initialized.");
            }
            foreach (string part in connectionString.Split(';'))
            {
                string[] pair = part.Split(new[] { '=' }, 2);
                if (pair.Length == 2 && pair[0].Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                {
                    Folder = pair[1].Trim();
                }
            }
            if (Folder == null || !Directory.Exists(Folder))
            {
                throw new OleDbException("Data Source nicht gefunden: " + Folder);
            }
        }

        public void Close()
        {
            Folder = null;
        }

        public OleDbCommand CreateCommand()
        {
            return new OleDbCommand(this);
        }

        public void Dispose()
        {
            Close();
        }
    }

    public sealed class OleDbCommand : IDisposable
    {
        private const int HeaderSize = 32;
        private const int FieldSize = 32;
        // dBASE stores the text in the Windows ANSI code page; Latin-1 matches it for the letters
        // of German text.
        private static readonly Encoding Ansi = Encoding.GetEncoding("iso-8859-1");
        private readonly OleDbConnection connection;

        public string CommandText { get; set; }
        public OleDbParameterCollection Parameters { get; private set; }

        internal OleDbCommand(OleDbConnection connection)
        {
            this.connection = connection;
            Parameters = new OleDbParameterCollection();
        }

        public int ExecuteNonQuery()
        {
            if (connection.Folder == null)
            {
                throw new InvalidOperationException("ExecuteNonQuery requires an open connection.");
            }
            Match create = Regex.Match(CommandText, @"^\s*CREATE\s+TABLE\s+(\w+)\s*\((.*)\)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (create.Success)
            {
                CreateTable(create.Groups[1].Value, create.Groups[2].Value);
                return 0;
            }
            Match insert = Regex.Match(CommandText, @"^\s*INSERT\s+INTO\s+(\w+)\s*\(([^)]*)\)\s*VALUES\s*\(([^)]*)\)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (insert.Success)
            {
                Insert(insert.Groups[1].Value, insert.Groups[2].Value.Split(','), insert.Groups[3].Value.Split(','));
                return 1;
            }
            // Any statement other than a CREATE TABLE of char columns or an INSERT INTO whose
            // values are all '?' throws here, where the real provider would pass it on to the
            // database.
            throw new OleDbException("Nicht unterstützte Anweisung: " + CommandText);
        }

        public void Dispose() { }

        private string TablePath(string table)
        {
            return Path.Combine(connection.Folder, table + ".dbf");
        }

        private void CreateTable(string table, string columnList)
        {
            var names = new List<string>();
            var widths = new List<int>();
            foreach (string column in columnList.Split(','))
            {
                Match field = Regex.Match(column, @"^\s*(\w+)\s+char\s*\(\s*(\d+)\s*\)\s*$", RegexOptions.IgnoreCase);
                if (!field.Success || int.Parse(field.Groups[2].Value) > 254)
                {
                    throw new OleDbException("Nicht unterstützte Spalte: " + column.Trim());
                }
                if (field.Groups[1].Value.Length > 10)
                {
                    throw new OleDbException("Feldname länger als 10 Zeichen: " + field.Groups[1].Value);
                }
                names.Add(field.Groups[1].Value);
                widths.Add(int.Parse(field.Groups[2].Value));
            }
            int headerLength = HeaderSize + FieldSize * names.Count + 1;
            byte[] header = new byte[headerLength + 1];
            header[0] = 0x03;
            WriteDate(header);
            BitConverter.GetBytes((ushort)headerLength).CopyTo(header, 8);
            BitConverter.GetBytes((ushort)(1 + widths.Sum())).CopyTo(header, 10);
            header[29] = 0x57;
            for (int i = 0; i < names.Count; i++)
            {
                int at = HeaderSize + FieldSize * i;
                Encoding.ASCII.GetBytes(names[i]).CopyTo(header, at);
                header[at + 11] = (byte)'C';
                header[at + 16] = (byte)widths[i];
            }
            header[headerLength - 1] = 0x0D;
            header[headerLength] = 0x1A;
            try
            {
                using (var file = new FileStream(TablePath(table), FileMode.CreateNew))
                {
                    file.Write(header, 0, header.Length);
                }
            }
            catch (IOException err)
            {
                throw new OleDbException("Tabelle " + table + " kann nicht angelegt werden: " + err.Message);
            }
        }

        private void Insert(string table, string[] columns, string[] values)
        {
            if (columns.Length != values.Length || values.Length != Parameters.Values.Count)
            {
                throw new OleDbException("Anzahl der Spalten, Werte und Parameter stimmt nicht überein.");
            }
            if (!File.Exists(TablePath(table)))
            {
                throw new OleDbException("Tabelle nicht gefunden: " + table);
            }
            using (var file = new FileStream(TablePath(table), FileMode.Open, FileAccess.ReadWrite))
            {
                byte[] header = new byte[HeaderSize];
                file.Read(header, 0, HeaderSize);
                uint records = BitConverter.ToUInt32(header, 4);
                int headerLength = BitConverter.ToUInt16(header, 8);
                int recordLength = BitConverter.ToUInt16(header, 10);
                byte[] fields = new byte[headerLength - HeaderSize];
                file.Read(fields, 0, fields.Length);

                // Each field's offset in the record and its width, by name.
                var layout = new Dictionary<string, int[]>(StringComparer.OrdinalIgnoreCase);
                for (int at = 0, offset = 1; fields[at] != 0x0D; offset += fields[at + 16], at += FieldSize)
                {
                    layout[Encoding.ASCII.GetString(fields, at, 11).TrimEnd('\0')] = new int[] { offset, fields[at + 16] };
                }

                byte[] record = Enumerable.Repeat((byte)' ', recordLength).ToArray();
                for (int i = 0; i < columns.Length; i++)
                {
                    if (values[i].Trim() != "?")
                    {
                        throw new OleDbException("Nur Parameter (?) werden als Werte unterstützt.");
                    }
                    int[] field;
                    if (!layout.TryGetValue(columns[i].Trim(), out field))
                    {
                        throw new OleDbException("Unbekannte Spalte: " + columns[i].Trim());
                    }
                    byte[] value = Ansi.GetBytes(Convert.ToString(Parameters.Values[i]));
                    Array.Copy(value, 0, record, field[0], Math.Min(value.Length, field[1]));
                }

                file.Seek(headerLength + (long)records * recordLength, SeekOrigin.Begin);
                file.Write(record, 0, record.Length);
                file.WriteByte(0x1A);
                WriteDate(header);
                BitConverter.GetBytes(records + 1).CopyTo(header, 4);
                file.Seek(0, SeekOrigin.Begin);
                file.Write(header, 0, HeaderSize);
            }
        }

        private static void WriteDate(byte[] header)
        {
            DateTime today = DateTime.Today;
            header[1] = (byte)(today.Year - 1900);
            header[2] = (byte)today.Month;
            header[3] = (byte)today.Day;
        }
    }
}
