/*
 * Static helpers that drive one exchange cycle with a remote reservation channel. Requests are
 * posted as SOAP over HTTP, each reply is logged to spider.Log and checked for a Success element,
 * and the reply is then flattened into simple SpiderData/Table XML. Reservations go further: from
 * Reservations.xml into comma-separated files (reserv_S.csv and a monthly data log) and, when
 * enabled, into the reserv_S.dbf table through OleDb. Folder paths come from the Default line of
 * CONFIG.FPW via getPath, and switches, URLs and limits come from the static HotSpiderSettings
 * fields. Many failures are logged or shown in a message box and then end the program through
 * CloseApplication.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

namespace Spider
{
    /// <summary>
    /// Keeps no state of its own. Every member is static, so the only data shared between calls are
    /// the files on disk and the HotSpiderSettings fields, and call order matters only through
    /// those files.
    /// </summary>
    class HotelInterfaceTools
    {
        /// <summary>
        /// Chooses how to stop by whether a Windows Forms message loop is running. Application.Exit
        /// only asks the forms to close and then returns, so code after a call to CloseApplication
        /// keeps running until control gets back to the loop. Environment.Exit(1) ends the process
        /// at once with exit code 1.
        /// </summary>
        public static void CloseApplication()
        {
            if (Application.MessageLoop)
            {
                Application.Exit();
            }
            else
            {
                Environment.Exit(1);
            }
        }

        // Returns the current time in the XSD time format
        public static string TimeStamp()
        {
            DateTime time = DateTime.Now;
            // The "s" specifier gives the sortable pattern yyyy-MM-ddTHH:mm:ss in local time, with
            // no fraction of a second and no zone offset.
            return String.Format("{0:s}", time);
        }

        /// <summary>
        /// Replaces a repeated log entry with a fresh one. If the last line of logFile carries the
        /// given status in comma field 1 and the message in field 2, the last minusLastLines lines
        /// are dropped and a new timestamped entry is appended. The field layout is the one
        /// WriteLog(xml, msg) produces: time, status, message. A missing file does nothing, an
        /// empty file makes Last() throw, and a last line with fewer than three comma fields throws
        /// on the index.
        /// </summary>
        public static void RSuccessNoResDelLastLog(string status, string message, string logFile, byte minusLastLines)
        {
            if (File.Exists(logFile))
            {
                string lastLine = File.ReadLines(logFile).Last();
                string[] lastLog = lastLine.Split(',');
                // Both fields are trimmed because WriteLog separates them with a comma and a
                // space. The single & evaluates both comparisons, which has no side effect here.
                if (lastLog[1].Trim().Equals(status) & lastLog[2].Trim().Equals(message))
                {
                    string[] logFileString = File.ReadAllLines(logFile);
                    File.WriteAllLines(logFile, logFileString.Take(logFileString.Length - minusLastLines).ToArray());
                    // WriteLog appends to spider.Log in the LOG folder, not to logFile, so the new
                    // entry lands in logFile only when both name the same file. The new line again
                    // reads time, status, message, the layout just tested.
                    WriteLog(status + ", " + message);
                }
            }
        }

        /// <summary>
        /// Checks the second-to-last log line rather than the last one. A file of fewer than two
        /// lines answers false. The Length &gt; 2 check does not protect column indexes above 2.
        /// </summary>
        public static bool isLogStatus(string status, byte statusColumn, string message, byte messageColumn, string logFile)
        {
            if (File.Exists(logFile))
            {
                string[] logFileString = File.ReadAllLines(logFile);
                if (logFileString.Length < 2) return false;
                // Example: for lines A, B, C the inspected line is B, the entry written before the
                // latest one.
                string prevLine = logFileString[logFileString.Length - 2];
                // A line without any comma cannot hold the expected fields and answers false.
                if (prevLine.Contains(","))
                {
                    string[] prevLog = prevLine.Split(',');
                    if (prevLog.Length > 2)
                    {
                        // statusColumn and messageColumn index the comma fields after Split. For
                        // lines written by WriteLog(xml, msg), field 0 is the timestamp, field 1
                        // the status and field 2 the message. Both are trimmed because of the
                        // space after each comma.
                        if (prevLog[statusColumn].Trim().Equals(status) & prevLog[messageColumn].Trim().Equals(message)) return true;
                        else return false;
                    }
                    else return false;
                }
                else return false;
            }
            else return false;
        }

        /// <summary>
        /// Reduces a reply to one word or text. The result is "Success" as soon as a Success
        /// element is met. Otherwise it is the name of the last Error element or the value of the
        /// last text node read, whichever came later. Callers compare the result with "Success", so
        /// anything else counts as failure. A null reply is not parsed and returns the initial
        /// serializedRS.
        /// </summary>
        public static string RSSuccess(string xmlString)
        {
            // stayHL ends the loop after the Success element. Because Read() is evaluated first in
            // the loop condition, the reader still advances one node before the loop stops.
            bool stayHL = true;
            string serializedRS = "";

            if (xmlString != null)
            {
                using (XmlReader reader = XmlReader.Create(new StringReader(xmlString)))
                {
                    try
                    {
                        while (reader.Read() && stayHL)
                        {
                            if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Success"))
                            {
                                serializedRS = reader.Name;
                                stayHL = false;
                            }
                            else
                            {
                                if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Error"))
                                {
                                    serializedRS = reader.Name;
                                }
                                // A text node has no name, so this stores the text alone, and with
                                // several text nodes only the last one survives. Example: an Error
                                // element holding the text X leaves X, not Error.
                                if (reader.NodeType == XmlNodeType.Text)
                                {
                                    serializedRS = reader.Name + reader.Value;
                                }
                            }
                        }
                    }
                    catch (XmlException errRS)
                    {
                        // The log and the message include whatever had been gathered before the
                        // parse error. When a message loop is running, CloseApplication returns
                        // and that partial value is returned too.
                        HotelInterfaceTools.WriteLog("Reservierungen nicht erhalten: " + errRS + "; Spider-Reservations-Meldung: " + serializedRS);
                        MessageBox.Show("Aktuelle Reservierungen wurden nicht empfangen. In " + HotSpiderSettings.minIntervall + " Minuten wird es erneut versucht. Wenn das Problem weiterhin auftritt, dann wenden sie sich bitte an den Support. RuntimeError: " + errRS + "SpiderRates-Meldung: " + serializedRS, "Hotel-Spider - Fehlermeldung!");
                        CloseApplication();
                    }
                }
            }
            return serializedRS;
        }

        /// <summary>
        /// True if a HotelReservation element is present. An empty HotelReservations element
        /// answers false, since an empty flattening would make GenerateCsvFromXml fail on First().
        /// </summary>
        public static bool NewReservationReceived(string xmlString)
        {
            bool nrr = false;
            if (xmlString != null)
            {
                using (XmlReader reader = XmlReader.Create(new StringReader(xmlString)))
                {
                    try
                    {
                        // Reading goes on to the end of the reply even after a match, so a parse
                        // error anywhere, also after a HotelReservation, takes the catch path.
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("HotelReservation"))
                            {
                                nrr = true;
                            }
                        }
                    }
                    catch (XmlException errRS)
                    {
                        // The log and the message report the flag as it stood when parsing failed.
                        HotelInterfaceTools.WriteLog("Reservierungen nicht erhalten: " + errRS + "; Spider-Reservations-Meldung: " + nrr);
                        MessageBox.Show("Aktuelle Reservierungen wurden nicht empfangen. In " + HotSpiderSettings.minIntervall + " Minuten wird es erneut versucht. Wenn das Problem weiterhin auftritt, dann wenden sie sich bitte an den Support. RuntimeError: " + errRS + "SpiderRates-Meldung: " + nrr, "Hotel-Spider - Fehlermeldung!");
                        CloseApplication();
                    }
                }
            }
            // A null reply returns false without any parsing.
            return nrr;
        }

        /// <summary>
        /// Reorders the columns of the passed table in place so that they follow the order of the
        /// names given. The reordering happens on table itself. The returned DataTable is the newly
        /// created dt, which has no columns or rows.
        /// </summary>
        public static DataTable ReorderTable(ref DataTable table, params string[] columns)
        {
            DataTable dt = new DataTable();
            // A count mismatch only writes a log line, and the table keeps its order.
            if (columns.Length != table.Columns.Count)
            {
                HotelInterfaceTools.WriteLog("RuntimeError: Probleme mit der Spaltenanzahl der Tabelle! Spalten: " + columns.Length + " Tabelle: " + table.Columns.Count);
            }
            else
            {
                for (int i = 0; i < columns.Length; i++)
                {
                    // SetOrdinal shifts the other columns along. Example: table A, B, C with names
                    // (C, A, B): i=0 moves C to the front, giving C, A, B, and the later moves
                    // keep that order. A name that is not in the table yields a null column, and
                    // the call on it throws.
                    table.Columns[columns[i]].SetOrdinal(i);
                }
            }
            // dt is returned as it was created; the reordered columns live in the caller's table.
            return dt;
        }

        /// <summary>
        /// Posts the SOAP body and returns the top-level nodes of the reply, each on its own line.
        /// ReadOuterXml moves to the next node itself, so the loop reads no further. Network errors
        /// are not caught here and reach the caller.
        /// </summary>
        public static string SendRQandGetRS(string soap, string uri)
        {
            // WebRequest.Create yields an HttpWebRequest for http and https URIs; any other scheme
            // fails this cast.
            HttpWebRequest http = (HttpWebRequest)WebRequest.Create(uri);
            http.ContentType = "application/soap+xml;";
            http.Method = "POST";
            
            // The request body must be written and its stream disposed before GetResponse is
            // called. Disposing the writer flushes the text, UTF-8 encoded by default, into the
            // request stream. An HTTP error status surfaces later as a WebException from
            // GetResponse, which this method does not catch.
            using (Stream stream = http.GetRequestStream())
            using (StreamWriter writer = new StreamWriter(stream))
            {
                writer.Write(soap);
            }
            
            // Disposing the response frees the connection for the next request of the cycle.
            using (WebResponse response = http.GetResponse())
            using (Stream responseStream = response.GetResponseStream())
            using (XmlTextReader xmlIncoming = new XmlTextReader(responseStream))
            {
                // With no resolver, the reader fetches no external DTD or entity that the reply
                // refers to.
                xmlIncoming.XmlResolver = null;

                StringBuilder xmlString = new StringBuilder();

                // Get Values node-by-node
                try
                {
                    // The first Read positions the reader on the first node of the reply. Each
                    // ReadOuterXml call then returns one top-level node with its whole subtree.
                    xmlIncoming.Read();
                    while (!xmlIncoming.EOF)
                    {
                        xmlString.AppendLine(xmlIncoming.ReadOuterXml());
                    }
                }
                catch (XmlException err)
                {
                    // A parse error ends the loop, but the text gathered until then is still
                    // returned, so callers may receive a partial reply and must check it
                    // themselves.
                    HotelInterfaceTools.WriteLog("RuntimeError: " + err);
                }
                return xmlString.ToString();
            }
        }

        /// <summary>
        /// Appends one line, the timestamp, a comma and a space, then msg, to spider.Log in the LOG
        /// folder. The file is opened and closed on each call, so no handle is held between calls.
        /// The timestamp uses DateTime's default format for the current culture.
        /// </summary>
        public static void WriteLog(string msg)
        {
            try
            {
                // getPath rereads CONFIG.FPW for every line written. If it returns null, the
                // concatenation treats null as empty and the bare name spider.Log resolves against
                // the current directory.
                using (StreamWriter wFile = File.AppendText(getPath(HotSpiderSettings.localPath, "LOG") + "spider.Log"))
                {
                    wFile.WriteLine(DateTime.Now + ", " + msg);
                }
            }
            catch (IOException err)
            {
                // Only IOException is handled here. Failing to write the log ends the program.
                MessageBox.Show("Fehler beim Schreiben in die spider.Log. Bitte wenden sie sich an den Support. RuntimeError: " + err, "LorvaZa Hotel-Spider - Reservierungen");
                CloseApplication();
            }
        }

        /// <summary>
        /// Logs the outcome of a reply. A Success reply gives one line: time, Success, msg. An
        /// Error element starts time, Error, msg without a line end, and each text node after it
        /// appends a comma, the text and a line end, so an Error with one text gives time, Error,
        /// msg, text on one line. This layout is what isLogStatus and RSuccessNoResDelLastLog split
        /// on. A null reply writes nothing.
        /// </summary>
        public static void WriteLog(string xmlString, string msg)
        {
            bool stayHL = true;

            if (xmlString != null)
            {
                using (XmlReader reader = XmlReader.Create(new StringReader(xmlString)))
                using (StreamWriter wFile = File.AppendText(getPath(HotSpiderSettings.localPath, "LOG") + "spider.Log"))
                {
                    try
                    {
                        // Reading stops after the Success element, so any text that follows it is
                        // not logged.
                        while (reader.Read() && stayHL)
                        {
                            if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Success"))
                            {
                                wFile.WriteLine(DateTime.Now + ", " + reader.Name + ", " + msg);
                                stayHL = false;
                            }
                            else
                            {
                                if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Error"))
                                {
                                    // Write rather than WriteLine, so the line is finished by the
                                    // text node that follows.
                                    wFile.Write(DateTime.Now + ", " + reader.Name + ", " + msg);
                                }
                                if (reader.NodeType == XmlNodeType.Text)
                                {
                                    // A text node with no Error before it starts a line of its own
                                    // that begins with a comma.
                                    wFile.WriteLine(", " + reader.Value);
                                }
                            }
                        }
                    }
                    catch (XmlException errWL)
                    {
                        // spider.Log is closed first, so the nested WriteLog can open it again.
                        wFile.Close();
                        WriteLog("Ein Problem beim Schreiben in die Log-Datei ist aufgetreten. RuntimeError: " + errWL);
                        MessageBox.Show("Ein Problem beim Schreiben in die Log-Datei ist aufgetreten. Bitte wenden sie sich an den Support.", "Hotel-Spider - Fehlermeldung!");
                        CloseApplication();
                    }
                }
            }
        }

        public static void DataSetIntoDBF(string path, string fileName, string columnNames, DataSet dataSet)
        {
            if (File.Exists(path + fileName + ".dbf"))
            {
                string connection = "";

                // dBaseIV takes precedence when both settings are "T". If neither is, shutdown is
                // requested and nothing is written.
                if (HotSpiderSettings.dBaseIV.Equals("T"))
                {
                    // Both connection strings use the folder as data source, and the table is then
                    // named by fileName inside the statement.
                    connection = "Provider=" + HotSpiderSettings.provider + ";Data Source=" + path + ";Extended Properties=" + HotSpiderSettings.extProperties;
                }
                else if (HotSpiderSettings.vfp.Equals("T"))
                {
                    connection = "Provider=" + HotSpiderSettings.vfpProvider + ";Data Source=" + path + HotSpiderSettings.extended;
                }
                else
                {
                    WriteLog("Wählen sie in der Datei spider.config einen Datenbanktreiber aus (=T).");
                    MessageBox.Show("Bitte wenden sie sich an den Support.", "Hotel-Spider - Fehlermeldung!");
                    CloseApplication();
                    return;
                }
                using (OleDbConnection conn = new OleDbConnection(connection))
                using (OleDbCommand insertData = conn.CreateCommand())
                {
                    try
                    {
                        conn.Open();
                        // The loop runs inside one try. An OleDbException stops at the failing
                        // row, rows inserted before it stay because no transaction is used, and
                        // the program keeps running after the message.
                        foreach (DataRow row in dataSet.Tables[0].Rows)
                        {
                            string sqlInsert = "INSERT INTO " + fileName + " (" + columnNames + ") VALUES (";
                            // The command object is reused for every row, so the previous row's
                            // parameters are cleared first.
                            insertData.Parameters.Clear();
                            for (int i = 0; i < dataSet.Tables[0].Columns.Count; i++)
                            {
                                sqlInsert += "?,";
                                // Each value is looked up by its column's name
                                // (DataColumn.ToString gives ColumnName) and sent as a string, so
                                // DBNull becomes an empty string.
                                insertData.Parameters.AddWithValue("@p" + i, row[dataSet.Tables[0].Columns[i].ToString()].ToString());
                            }
                            // Drops the trailing comma and closes the list. Example: three columns
                            // turn VALUES (?,?,?, into VALUES (?,?,?).
                            sqlInsert = sqlInsert.Substring(0, sqlInsert.Length - 1) + ")";
                            insertData.CommandText = sqlInsert;
                            insertData.ExecuteNonQuery();
                        }
                    }
                    catch (OleDbException errOLEDBIns)
                    {
                        MessageBox.Show("Fehler beim Schreiben in die " + fileName + ".dbf Datei: " + errOLEDBIns, "Hotel-Spider");
                    }
                    finally
                    {
                        // The Close in finally comes before the using disposal, and closing a
                        // closed connection is allowed.
                        conn.Close();
                    }
                }
            }
            else
            {
                MessageBox.Show("Die Datei " + fileName + " fehlt. Bitte wenden sie sich an den Support.", "Hotel-Spider - Fehlermeldung!");
                CloseApplication();
            }
        }

        /// <summary>
        /// Doubles each single quote for use inside an SQL string literal: it's becomes it''s. A
        /// null argument throws NullReferenceException.
        /// </summary>
        public static string ReplaceEscape(string str)
        {
            str = str.Replace("'", "''");
            return str;
        }

        /// <summary>
        /// Removes every double quote rather than escaping it, so the text "x"y becomes xy.
        /// </summary>
        public static string ReplaceQuotes(string str)
        {
            str = str.Replace("\"", "");
            return str;
        }

        /// <summary>
        /// Creates the reserv_S table in the folder path with the given column definitions. It uses
        /// the same driver choice and connection strings as DataSetIntoDBF. The table name is fixed
        /// whatever the caller passes. columnString is expected in the form GetColumns builds, such
        /// as A char(30), B char(30). A failure is only shown in a message box, and the caller goes
        /// on regardless.
        /// </summary>
        public static void CreateDBFTableOleDb(string path, string columnString)
        {
            string connection = "";

            // As in DataSetIntoDBF, dBaseIV wins over vfp, and if neither is "T" the program is
            // asked to end before any connection is made.
            if (HotSpiderSettings.dBaseIV.Equals("T"))
            {
                connection = "Provider=" + HotSpiderSettings.provider + ";Data Source=" + path + ";Extended Properties=" + HotSpiderSettings.extProperties;
            }
            else if (HotSpiderSettings.vfp.Equals("T"))
            {
                connection = "Provider=" + HotSpiderSettings.vfpProvider + ";Data Source=" + path + HotSpiderSettings.extended;
            }
            else
            {
                WriteLog("Wählen sie in der Datei spider.config einen Datenbanktreiber aus (=T).");
                MessageBox.Show("Bitte wenden sie sich an den Support.", "Hotel-Spider - Fehlermeldung!");
                CloseApplication();
                return;
            }
            using (OleDbConnection conn = new OleDbConnection(connection))
            using (OleDbCommand insertStructure = conn.CreateCommand())
            {
                try
                {
                    conn.Open();
                    insertStructure.CommandText = "CREATE TABLE reserv_S (" + columnString + ")";
                    insertStructure.ExecuteNonQuery();
                }
                catch (OleDbException errOLEDBStruct)
                {
                    MessageBox.Show("Fehler beim Erzeugen der reserv_S.dbf Datei: " + errOLEDBStruct, "Hotel-Spider");
                }
                finally
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Wraps the reply in a declaration and a single InternetData root. SendRQandGetRS returns
        /// a sequence of top-level nodes, one per line; with the wrapper the text forms one
        /// document that an XmlReader with default document conformance can read through.
        /// </summary>
        public static string MakeXmlValid(string xmlString)
        {
            return "<?xml version=\"1.0\"?> <InternetData> " + xmlString + " </InternetData>";
        }

        /// <summary>
        /// Flattens a rooms reply into SpiderData with one Table per GuestRoom. Known attributes of
        /// any element become child elements with German names, in the order the attributes are
        /// read, and attributes with other names are dropped. A GuestRoom opens a Table, and a
        /// StandardOccupancy attribute writes its value and closes that Table, so each room's other
        /// attributes must come before it in document order.
        /// </summary>
        public static string ParseRoomsXML(string xmlString)
        {
            StringBuilder xmlChanged = new StringBuilder();

            using (XmlReader reader = XmlReader.Create(new StringReader(xmlString)))
            {
                XmlWriterSettings settings = new XmlWriterSettings();

                settings.Indent = true;
                // Output is indented and has no XML declaration; ReceiveRooms writes it to
                // ZimmerInfo.xml as it is.
                settings.OmitXmlDeclaration = true;

                using (XmlWriter writer = XmlWriter.Create(xmlChanged, settings))
                {
                    try
                    {
                        writer.WriteStartElement("SpiderData");

                        while (reader.Read()) //Loop through the internal nodes
                        {

                            if (reader.NodeType == XmlNodeType.Element) // Presently working on an xml element
                            {
                                // Example: a GuestRoom with ID="12" and Quantity="3" yields a
                                // Table holding ZimmerID 12 and Anzahl 3. The Table stays open
                                // until a StandardOccupancy attribute is met.
                                if (reader.Name == "GuestRoom")
                                {
                                    writer.WriteStartElement("Table");
                                }

                                // Attributes are checked on every element, not only on GuestRoom.
                                // A matching attribute elsewhere, such as a Name on another
                                // element, is written into whatever element is open at that point.
                                if (reader.HasAttributes)
                                {
                                    for (int i = 0; i < reader.AttributeCount; i++)
                                    {
                                        reader.MoveToAttribute(i);

                                        switch (reader.Name)
                                        {
                                            case "ID":
                                                writer.WriteStartElement("ZimmerID");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                break;
                                            case "Quantity":
                                                writer.WriteStartElement("Anzahl");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                break;
                                            case "RoomTypeName":
                                                writer.WriteStartElement("Beschreibung");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                break;
                                            case "MaxChildOccupancy":
                                                writer.WriteStartElement("Max_Kinder");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                break;
                                            case "MaxAdultOccupancy":
                                                writer.WriteStartElement("Max_Erwachsene");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                break;
                                            case "MaxOccupancy":
                                                writer.WriteStartElement("Maximalbelegung");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                break;
                                            case "Name":
                                                writer.WriteStartElement("Zimmertyp");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                break;
                                            case "StandardOccupancy":
                                                writer.WriteStartElement("Standardbelegung");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                // The second WriteEndElement closes the Table opened
                                                // for the GuestRoom.
                                                writer.WriteEndElement();
                                                break;
                                        }
                                    }
                                    // MoveToElement returns from the last attribute to the
                                    // element, so the next Read continues with the element's
                                    // content.
                                    reader.MoveToElement();
                                }
                            }
                        }
                        writer.WriteEndElement();
                    }
                    catch (XmlException err)
                    {
                        WriteLog("Fehler beim Erstellen von ZimmerInfo.xml. RuntimeError: " + err);
                    }
                }
            }
            // The StringBuilder is read only after the writer's using block has ended, so the
            // writer's buffered output has been flushed into it. After an XmlException the log
            // holds the error and whatever text was written up to then is returned.
            return xmlChanged.ToString();
        }

        /// <summary>
        /// Flattens a rate-plan reply into one Table per SellableProduct. Attribute values and two
        /// descriptive texts are collected into locals as they pass. An IsRoom attribute then
        /// writes the whole row at once: Ist_Zimmer first, then ZimmerID, PreisplanID, the dates,
        /// the currency and the other collected values. The row's Table is closed by the first text
        /// node after a GuestRoom element, which becomes its Zimmerbeschreibung column.
        /// </summary>
        public static string ParseRatePlanXML(string xmlString)
        {
            StringBuilder xmlChanged = new StringBuilder();

            // Each flag marks what the next text node is, and each is cleared by the text it
            // claims.
            bool textHL = false;
            bool rateHL = false;
            bool guestRoomHL = false;

            // These locals are never reset between products, so a product lacking an attribute
            // writes the value left by an earlier product. A value must also be read before the
            // IsRoom attribute to reach the row, either from an earlier element or from an earlier
            // attribute of the same element.
            string ratePlanCode = "";
            string startTime = "";
            string endTime = "";
            string currencyCode = "";
            string rateTier = "";
            string invType = "";
            string invCode = "";
            string baseRatePlanCode = "";
            string amountAdjusted = "";
            string adjustUp = "";
            string adjustPercent = "";
            string priceShiftText = "";
            string rateText = "";

            using (XmlReader reader = XmlReader.Create(new StringReader(xmlString)))
            {
                XmlWriterSettings settings = new XmlWriterSettings();

                settings.Indent = true;
                settings.OmitXmlDeclaration = true;

                using (XmlWriter writer = XmlWriter.Create(xmlChanged, settings))
                {
                    try
                    {
                        writer.WriteStartElement("SpiderData");
                        while (reader.Read()) //Schleife durch die internen Knoten
                        {
                            if (reader.NodeType == XmlNodeType.Element) // Derzeit arbeiten an einem XML-Element
                            {
                                if (reader.Name == "SellableProduct")
                                {
                                    writer.WriteStartElement("Table");
                                }

                                switch (reader.Name)
                                {
                                    case "RateDescription":
                                        rateHL = true;
                                        break;
                                    case "GuestRoom":
                                        guestRoomHL = true;
                                        break;
                                    case "Description":
                                        // A Description inside a GuestRoom leaves its text to the
                                        // guest-room branch. Any other Description marks the next
                                        // free text as the rate text.
                                        if (guestRoomHL)
                                        {
                                            textHL = false;
                                        }
                                        else
                                        {
                                            textHL = true;
                                        }
                                        break;
                                }

                                if (reader.HasAttributes)
                                {
                                    for (int i = 0; i < reader.AttributeCount; i++)
                                    {
                                        reader.MoveToAttribute(i);

                                        switch (reader.Name)
                                        {
                                            case "RatePlanCode":
                                                ratePlanCode = reader.Value;
                                                break;
                                            case "Start":
                                                startTime = reader.Value;
                                                break;
                                            case "End":
                                                endTime = reader.Value;
                                                break;
                                            case "CurrencyCode":
                                                currencyCode = reader.Value;
                                                break;
                                            case "RateTier":
                                                rateTier = reader.Value;
                                                break;
                                            case "InvType":
                                                invType = reader.Value;
                                                break;
                                            case "InvCode":
                                                invCode = reader.Value;
                                                break;
                                            case "BaseRatePlanCode":
                                                baseRatePlanCode = reader.Value;
                                                break;
                                            case "AdjustedAmount":
                                                amountAdjusted = reader.Value;
                                                break;
                                            case "AdjustUpIndicator":
                                                adjustUp = reader.Value;
                                                break;
                                            case "AdjustedPercentage":
                                                adjustPercent = reader.Value;
                                                break;
                                            // IsRoom is the trigger for writing. Everything
                                            // collected up to this attribute is written now,
                                            // including priceShiftText and rateText from earlier
                                            // text nodes, and values read later count for the next
                                            // product.
                                            case "IsRoom":
                                                writer.WriteStartElement("Ist_Zimmer");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                writer.WriteStartElement("ZimmerID");
                                                writer.WriteString(invCode);
                                                writer.WriteEndElement();
                                                writer.WriteStartElement("PreisplanID");
                                                writer.WriteString(ratePlanCode);
                                                writer.WriteEndElement();
                                                writer.WriteStartElement("von");
                                                writer.WriteString(startTime);
                                                writer.WriteEndElement();
                                                writer.WriteStartElement("bis");
                                                writer.WriteString(endTime);
                                                writer.WriteEndElement();
                                                writer.WriteStartElement("Waehrung");
                                                writer.WriteString(currencyCode);
                                                writer.WriteEndElement();
                                                writer.WriteStartElement("PreisschichtID");
                                                writer.WriteString(rateTier);
                                                writer.WriteEndElement();
                                                writer.WriteStartElement("Preisschichtbeschreibung");
                                                writer.WriteString(priceShiftText);
                                                writer.WriteEndElement();
                                                writer.WriteStartElement("Preisbeschreibung");
                                                writer.WriteString(rateText);
                                                writer.WriteEndElement();
                                                writer.WriteStartElement("Typ");
                                                writer.WriteString(invType);
                                                writer.WriteEndElement();
                                                writer.WriteStartElement("Grund_Preisplancode");
                                                writer.WriteString(baseRatePlanCode);
                                                writer.WriteEndElement();
                                                writer.WriteStartElement("Verrechnungswert");
                                                writer.WriteString(amountAdjusted);
                                                writer.WriteEndElement();
                                                writer.WriteStartElement("Eingest_Up_Indikator");
                                                writer.WriteString(adjustUp);
                                                writer.WriteEndElement();
                                                writer.WriteStartElement("Prozent_Einstellung");
                                                writer.WriteString(adjustPercent);
                                                writer.WriteEndElement();
                                                break;
                                        }
                                    }
                                    reader.MoveToElement();
                                }
                            }
                            if (reader.NodeType == XmlNodeType.Text) //Derzeit arbeiten an einem Text-Element
                            {
                                // Priority runs guest room, then rate description, then
                                // description, and one text node satisfies only one flag. Example:
                                // a RateDescription followed by a Description before any text sets
                                // rateHL and textHL; the first text becomes priceShiftText and the
                                // second becomes rateText.
                                if (guestRoomHL)
                                {
                                    writer.WriteStartElement("Zimmerbeschreibung");
                                    writer.WriteString(reader.Value);
                                    writer.WriteEndElement();
                                    guestRoomHL = false;
                                    // The second WriteEndElement closes the Table opened at
                                    // SellableProduct, so the room description is the last column
                                    // of each product.
                                    writer.WriteEndElement();
                                }
                                else if (rateHL)
                                {
                                    priceShiftText = reader.Value;
                                    rateHL = false;
                                }
                                else
                                    if (textHL)
                                    {
                                        rateText = reader.Value;
                                        textHL = false;
                                    }
                            }
                        }
                        writer.WriteEndElement();
                    }
                    catch (XmlException err)
                    {
                        WriteLog("RuntimeError: " + err);
                    }
                }
            }
            // As in ParseRoomsXML, the builder is read after the writer is disposed, and a parse
            // error returns the text written so far.
            return xmlChanged.ToString();
        }

        /// <summary>
        /// Flattens reservations into one Table per HotelReservation. Column names carry
        /// Roman-numeral slot numbers for room stays (rS), price lines within a stay (iP), guests
        /// (iPers) and reservation IDs (rID). Flags set on entering an element send the next text
        /// node, or a later attribute, to the right column. At the end of GuestCounts, Profiles and
        /// RoomStays, the unused slots up to pricesRes, personsRes and roomsRes are filled with
        /// empty columns, so reservations of different sizes share one column set.
        /// </summary>
        public static string ParseReservationXML(string xmlString)
        {
            StringBuilder xmlChanged = new StringBuilder();
            // The byte counters count RoomRate (iP), Profile (iPers), RoomStay (rS) and
            // HotelReservationID (rID) elements within the current reservation.
            byte iP = 0;
            byte iPers = 0;
            byte rS = 0;
            byte rID = 0;
            // receivedTime holds the last TimeStamp attribute seen and is written at the start of
            // each following reservation.
            string receivedTime = "";
            // counter turns a slot number into its column prefix: 0 gives Null, 1 gives I, 3 gives
            // III, and so on up to 31. A count above 31 indexes past the array and throws
            // IndexOutOfRangeException, which the XmlException handler does not catch.
            string[] counter = { "Null", "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X", "XI", "XII", "XIII", "XIV", "XV", "XVI", "XVII", "XVIII", "XIX", "XX", "XXI", "XXII", "XXIII", "XXIV", "XXV", "XXVI", "XXVII", "XXVIII", "XXIX", "XXX", "XXXI" };
            bool amntHL = false; //Hilfsvariable fuer Element
            bool descrHL = false;
            bool commentHL = false;
            bool specReqHL = false;
            bool priceHL = false;
            bool cardHolderHL = false;
            bool anyCardHL = false;

            // These three flags tell which section an attribute belongs to. They are switched both
            // by elements and by particular attributes further down.
            bool roomStayHL = false;
            bool resGlbInfo = false;
            bool resIDHL = false;

            bool firstNameHL = false;
            bool secondNameHL = false;
            bool emailHL = false;
            bool addressHL = false;
            bool cityHL = false;
            bool countryHL = false;
            bool postHL = false;

            using (StringReader sr = new StringReader(xmlString))
            using (XmlReader reader = XmlReader.Create(sr))
            {
                XmlWriterSettings settings = new XmlWriterSettings();

                settings.Indent = true;
                settings.OmitXmlDeclaration = true;

                using (XmlWriter writer = XmlWriter.Create(xmlChanged, settings))
                {
                    try
                    {
                        writer.WriteStartElement("SpiderData");
                        while (reader.Read()) // Schleife durch die internen Knoten
                        {
                            if (reader.NodeType == XmlNodeType.Element) //Derzeit arbeiten an einem XML-Element
                            {
                                // ReceivedR is written before this element's own attributes are
                                // read. A TimeStamp on the HotelReservation element itself
                                // therefore applies only to the next reservation; the current one
                                // gets the TimeStamp seen earlier in the document.
                                if (reader.Name == "HotelReservation")
                                {
                                    writer.WriteStartElement("Table");
                                    iPers = 0;
                                    rS = 0;
                                    rID = 0;
                                    iP = 0;
                                    writer.WriteStartElement("ReceivedR");
                                    writer.WriteString(receivedTime);
                                    writer.WriteEndElement();
                                }

                                switch (reader.Name)
                                {
                                    case "RoomDescription": // Case meldet sich wenn das Element angesprochen wird
                                        descrHL = true;
                                        break;
                                    case "Comments":
                                        commentHL = true;
                                        break;
                                    case "SpecialRequest":
                                        specReqHL = true;
                                        break;
                                    // RoomRates and PaymentCard switch ExpireDate between the
                                    // price-line column and the card's ValidToC column; each
                                    // clears the other's flag.
                                    case "RoomRates":
                                        priceHL = true;
                                        cardHolderHL = false;
                                        break;
                                    case "RoomRate":
                                        iP++;
                                        break;
                                    case "GuestCounts":
                                        // GuestCounts ends the stay's price lines and pads the
                                        // remaining slots. Example: two RoomRate elements leave iP
                                        // at 2; here iP becomes 3, and with pricesRes 4 empty
                                        // columns I_III_* and I_IV_* are written for stay I. iP is
                                        // then reset for the next stay.
                                        iP++;
                                        short amount = Convert.ToInt16(HotSpiderSettings.pricesRes);
                                        for (short i = iP; i <= amount; i++)
                                        {
                                            writer.WriteStartElement(counter[rS] + "_" + counter[i] + "_vZ");
                                            writer.WriteString("");
                                            writer.WriteEndElement();
                                            writer.WriteStartElement(counter[rS] + "_" + counter[i] + "_bZ");
                                            writer.WriteString("");
                                            writer.WriteEndElement();
                                            writer.WriteStartElement(counter[rS] + "_" + counter[i] + "_PZ");
                                            writer.WriteString("");
                                            writer.WriteEndElement();
                                            writer.WriteStartElement(counter[rS] + "_" + counter[i] + "_DZ");
                                            writer.WriteString("");
                                            writer.WriteEndElement();
                                        }
                                        iP = 0;
                                        break;
                                    case "PaymentCard":
                                        cardHolderHL = true;
                                        priceHL = false;
                                        break;
                                    case "CardHolderName":
                                        // The next text node becomes the card holder column CrdOR.
                                        anyCardHL = true;
                                        break;
                                    // rS is incremented on entering each RoomStay, so the first
                                    // stay's attributes write columns prefixed "I_". roomStayHL is
                                    // set for each stay, since its Total clears it.
                                    case "RoomStay":
                                        rS++;
                                        roomStayHL = true;
                                        break;
                                    case "ResGlobalInfo":
                                        // ResGlobalInfo switches Start, End, Duration and
                                        // AmountAfterTax from the stay columns to the
                                        // reservation-wide ones, and it ends the current stay's
                                        // date section.
                                        resGlbInfo = true;
                                        roomStayHL = false;
                                        break;
                                    case "HotelReservationID":
                                        // rID counts the HotelReservationID elements, but only the
                                        // first two are written, as I_* and II_* (rID below 3).
                                        // From the third on, resIDHL stays set, and its text
                                        // branch claims text nodes that no earlier flag takes,
                                        // writing nothing, until Profiles clears the flag.
                                        rID++;
                                        resIDHL = true;
                                        break;
                                    case "Profiles":
                                        resIDHL = false;
                                        break;
                                    case "Profile":
                                        // Each Profile advances the guest slot, so the first
                                        // guest's columns are I_naP, I_suP and so on.
                                        iPers++;
                                        break;
                                    case "GivenName":
                                        firstNameHL = true;
                                        break;
                                    case "Surname":
                                        secondNameHL = true;
                                        break;
                                    case "Email":
                                        emailHL = true;
                                        break;
                                    case "AddressLine":
                                        addressHL = true;
                                        break;
                                    case "CityName":
                                        cityHL = true;
                                        break;
                                    case "PostalCode":
                                        postHL = true;
                                        break;
                                    case "CountryName":
                                        countryHL = true;
                                        break;
                                }

                                if (reader.HasAttributes)
                                {
                                    for (int i = 0; i < reader.AttributeCount; i++)
                                    {
                                        reader.MoveToAttribute(i);

                                        switch (reader.Name)
                                        {
                                            case "TimeStamp":
                                                // A TimeStamp may come from any element; only the
                                                // last value before a HotelReservation is written
                                                // for it.
                                                receivedTime = reader.Value;
                                                break;
                                            case "ResStatus":
                                                writer.WriteStartElement("StatusR");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                break;
                                            case "IndexNumber":
                                                writer.WriteStartElement(counter[rS] + "_IndxZ");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                break;
                                            case "RoomStayStatus":
                                                writer.WriteStartElement(counter[rS] + "_StatZ");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                break;
                                            case "RoomTypeCode":
                                                writer.WriteStartElement(counter[rS] + "_ID_Z");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                break;
                                            case "Name":
                                                writer.WriteStartElement(counter[rS] + "_TypZ");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                break;
                                            case "EffectiveDate":
                                                // EffectiveDate and RatePlanCode go to the current
                                                // price slot without checking priceHL.
                                                writer.WriteStartElement(counter[rS] + "_" + counter[iP] + "_vZ");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                break;
                                            case "ExpireDate":
                                                if (priceHL)
                                                {
                                                    writer.WriteStartElement(counter[rS] + "_" + counter[iP] + "_bZ");
                                                    writer.WriteString(reader.Value);
                                                    writer.WriteEndElement();
                                                }
                                                else if (cardHolderHL)
                                                {
                                                    writer.WriteStartElement("ValidToC");
                                                    writer.WriteString(reader.Value);
                                                    writer.WriteEndElement();
                                                }
                                                break;
                                            case "RatePlanCode":
                                                writer.WriteStartElement(counter[rS] + "_" + counter[iP] + "_PZ");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                break;
                                            case "AmountAfterTax":
                                                // AmountAfterTax has three targets. After a Count
                                                // attribute (amntHL) it is the stay total, such as
                                                // I_TAZ, and it also closes the stay's date section.
                                                // Otherwise, inside ResGlobalInfo, it is the
                                                // reservation total TotalAmntR. Otherwise it is a
                                                // price-line amount, such as I_II_DZ for the second
                                                // rate of stay I.
                                                if (amntHL)
                                                {
                                                    writer.WriteStartElement(counter[rS] + "_TAZ");
                                                    writer.WriteString(reader.Value);
                                                    writer.WriteEndElement();
                                                    roomStayHL = false;
                                                    amntHL = false;
                                                }
                                                else
                                                {
                                                    if (resGlbInfo)
                                                    {
                                                        writer.WriteStartElement("TotalAmntR");
                                                        writer.WriteString(reader.Value);
                                                        writer.WriteEndElement();
                                                    }
                                                    else
                                                    {
                                                        writer.WriteStartElement(counter[rS] + "_" + counter[iP] + "_DZ");
                                                        writer.WriteString(reader.Value);
                                                        writer.WriteEndElement();
                                                    }
                                                }
                                                break;
                                            case "CurrencyCode":
                                                // CurrencyCode ends the global section by clearing
                                                // resGlbInfo. Global Start, End, Duration and total
                                                // must therefore be read before it, on earlier
                                                // elements or as earlier attributes of the same
                                                // element.
                                                if (resGlbInfo)
                                                {
                                                    writer.WriteStartElement("Curency");
                                                    writer.WriteString(reader.Value);
                                                    writer.WriteEndElement();
                                                    resGlbInfo = false;
                                                }
                                                break;
                                            case "Count":
                                                // Count writes the guest number and arms amntHL, so
                                                // the next AmountAfterTax is taken as the stay
                                                // total.
                                                writer.WriteStartElement(counter[rS] + "_GAnzZ");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                amntHL = true;
                                                break;
                                            case "Duration":
                                                // Dates and duration go to the stay while roomStayHL
                                                // is set, from RoomStay until its total, and to the
                                                // reservation while resGlbInfo is set. Otherwise
                                                // they are dropped.
                                                if (roomStayHL)
                                                {
                                                    writer.WriteStartElement(counter[rS] + "_OvStZ");
                                                    writer.WriteString(reader.Value);
                                                    writer.WriteEndElement();
                                                }
                                                else
                                                {
                                                    if (resGlbInfo)
                                                    {
                                                        writer.WriteStartElement("OvnStR");
                                                        writer.WriteString(reader.Value);
                                                        writer.WriteEndElement();
                                                    }
                                                }
                                                break;
                                            case "Start":
                                                if (roomStayHL)
                                                {
                                                    writer.WriteStartElement(counter[rS] + "_vonZ");
                                                    writer.WriteString(reader.Value);
                                                    writer.WriteEndElement();
                                                }
                                                else
                                                {
                                                    if (resGlbInfo)
                                                    {
                                                        writer.WriteStartElement("vonR");
                                                        writer.WriteString(reader.Value);
                                                        writer.WriteEndElement();
                                                    }
                                                }
                                                break;
                                            case "End":
                                                if (roomStayHL)
                                                {
                                                    writer.WriteStartElement(counter[rS] + "_bisZ");
                                                    writer.WriteString(reader.Value);
                                                    writer.WriteEndElement();
                                                }
                                                else
                                                {
                                                    if (resGlbInfo)
                                                    {
                                                        writer.WriteStartElement("bisR");
                                                        writer.WriteString(reader.Value);
                                                        writer.WriteEndElement();
                                                    }
                                                }
                                                break;
                                            case "HotelCode":
                                                writer.WriteStartElement(counter[rS] + "_HotCZ");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                break;
                                            case "HotelName":
                                                writer.WriteStartElement(counter[rS] + "_HotNZ");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                break;
                                            case "CardCode":
                                                writer.WriteStartElement("CrdCR");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                break;
                                            case "CardNumber":
                                                writer.WriteStartElement("CrdNR");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                break;
                                            case "ResID_Value":
                                                // The ResID attributes use the count of the
                                                // HotelReservationID element just entered, because
                                                // the element switch above runs before this
                                                // attribute loop.
                                                if (rID < 3)
                                                {
                                                    writer.WriteStartElement(counter[rID] + "_ResNumR");
                                                    writer.WriteString(reader.Value);
                                                    writer.WriteEndElement();
                                                }
                                                break;
                                            case "ResID_Type":
                                                if (rID < 3)
                                                {
                                                    writer.WriteStartElement(counter[rID] + "_RIDTypR");
                                                    writer.WriteString(reader.Value);
                                                    writer.WriteEndElement();
                                                }
                                                break;
                                            case "ResID_Date":
                                                if (rID < 3)
                                                {
                                                    writer.WriteStartElement(counter[rID] + "_RIDdatR");
                                                    writer.WriteString(reader.Value);
                                                    writer.WriteEndElement();
                                                }
                                                break;
                                            case "ResID_Source":
                                                if (rID < 3)
                                                {
                                                    writer.WriteStartElement(counter[rID] + "_RIDSrcR");
                                                    writer.WriteString(reader.Value);
                                                    writer.WriteEndElement();
                                                }
                                                break;
                                            case "ResID_SourceContext":
                                                if (rID < 3)
                                                {
                                                    writer.WriteStartElement(counter[rID] + "_RIDbyR");
                                                    writer.WriteString(reader.Value);
                                                    writer.WriteEndElement();
                                                }
                                                break;
                                            case "PhoneNumber":
                                                // PhoneNumber is an attribute, so its column follows
                                                // the guest slot set by the latest Profile.
                                                writer.WriteStartElement(counter[iPers] + "_teP");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                break;
                                        }
                                    }
                                    reader.MoveToElement();
                                }
                            }
                            // Only Text nodes are handled here. Whitespace between elements
                            // arrives as Whitespace nodes and does not consume a flag. The chain
                            // gives one text to the first set flag in the order shown, and that
                            // flag is cleared.
                            if (reader.NodeType == XmlNodeType.Text) // Derzeit arbeiten an einem Text-Element
                            {
                                if (descrHL)
                                {
                                    writer.WriteStartElement(counter[rS] + "_DscrZ");
                                    writer.WriteString(reader.Value);
                                    writer.WriteEndElement();
                                    descrHL = false;
                                }
                                else
                                    if (commentHL)
                                    {
                                        writer.WriteStartElement("CommentR");
                                        writer.WriteString(reader.Value);
                                        writer.WriteEndElement();
                                        commentHL = false;
                                    }
                                    else
                                        if (specReqHL)
                                        {
                                            writer.WriteStartElement("SpclRqstR");
                                            writer.WriteString(reader.Value);
                                            writer.WriteEndElement();
                                            specReqHL = false;
                                        }
                                        else
                                            if (anyCardHL)
                                            {
                                                writer.WriteStartElement("CrdOR");
                                                writer.WriteString(reader.Value);
                                                writer.WriteEndElement();
                                                anyCardHL = false;
                                            }
                                            else
                                                if (resIDHL)
                                                {
                                                    if (rID < 3)
                                                    {
                                                        writer.WriteStartElement(counter[rID] + "_RIDCoR");
                                                        writer.WriteString(reader.Value);
                                                        writer.WriteEndElement();
                                                        resIDHL = false;
                                                    }
                                                }
                                                else
                                                    if (firstNameHL)
                                                    {
                                                        writer.WriteStartElement(counter[iPers] + "_naP");
                                                        writer.WriteString(reader.Value);
                                                        writer.WriteEndElement();
                                                        firstNameHL = false;
                                                    }
                                                    else
                                                        if (secondNameHL)
                                                        {
                                                            writer.WriteStartElement(counter[iPers] + "_suP");
                                                            writer.WriteString(reader.Value);
                                                            writer.WriteEndElement();
                                                            secondNameHL = false;
                                                        }
                                                        else
                                                            if (emailHL)
                                                            {
                                                                writer.WriteStartElement(counter[iPers] + "_emP");
                                                                writer.WriteString(reader.Value);
                                                                writer.WriteEndElement();
                                                                emailHL = false;
                                                            }
                                                            else
                                                                if (addressHL)
                                                                {
                                                                    writer.WriteStartElement(counter[iPers] + "_stP");
                                                                    writer.WriteString(reader.Value);
                                                                    writer.WriteEndElement();
                                                                    addressHL = false;
                                                                }
                                                                else
                                                                    if (postHL)
                                                                    {
                                                                        writer.WriteStartElement(counter[iPers] + "_ziP");
                                                                        writer.WriteString(reader.Value);
                                                                        writer.WriteEndElement();
                                                                        postHL = false;
                                                                    }
                                                                    else
                                                                        if (cityHL)
                                                                        {
                                                                            writer.WriteStartElement(counter[iPers] + "_ciP");
                                                                            writer.WriteString(reader.Value);
                                                                            writer.WriteEndElement();
                                                                            cityHL = false;
                                                                        }
                                                                        else
                                                                            if (countryHL)
                                                                            {
                                                                                writer.WriteStartElement(counter[iPers] + "_laP");
                                                                                writer.WriteString(reader.Value);
                                                                                writer.WriteEndElement();
                                                                                countryHL = false;
                                                                            }
                            }
                            // When Profiles closes, the unused guest slots up to personsRes are
                            // padded with empty columns, in the order real guests produce
                            // (CityName before PostalCode). Example: 2 profiles and personsRes=3
                            // means iPers goes to 3, so only slot III is padded.
                            if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                if (reader.Name == "Profiles")
                                {
                                    iPers++;
                                    // personsRes is converted on each use. If it is below the next
                                    // free slot, the loop writes nothing. Example: 2 profiles with
                                    // personsRes 2 leave iPers at 3, so no slot is padded.
                                    short amountProfiles = Convert.ToInt16(HotSpiderSettings.personsRes);
                                    for (byte i = iPers; i <= amountProfiles; i++)
                                    {
                                        writer.WriteStartElement(counter[i] + "_naP");
                                        writer.WriteString("");
                                        writer.WriteEndElement();
                                        writer.WriteStartElement(counter[i] + "_suP");
                                        writer.WriteString("");
                                        writer.WriteEndElement();
                                        writer.WriteStartElement(counter[i] + "_teP");
                                        writer.WriteString("");
                                        writer.WriteEndElement();
                                        writer.WriteStartElement(counter[i] + "_emP");
                                        writer.WriteString("");
                                        writer.WriteEndElement();
                                        writer.WriteStartElement(counter[i] + "_stP");
                                        writer.WriteString("");
                                        writer.WriteEndElement();
                                        writer.WriteStartElement(counter[i] + "_ciP");
                                        writer.WriteString("");
                                        writer.WriteEndElement();
                                        writer.WriteStartElement(counter[i] + "_ziP");
                                        writer.WriteString("");
                                        writer.WriteEndElement();
                                        writer.WriteStartElement(counter[i] + "_laP");
                                        writer.WriteString("");
                                        writer.WriteEndElement();
                                    }
                                    iPers = 0;
                                }
                                // Closing a reservation closes its Table. Profiles and RoomStays
                                // end inside it, so their padding has already been written by
                                // then.
                                if (reader.Name == "HotelReservation")
                                {
                                    writer.WriteEndElement();
                                }
                                if (reader.Name == "RoomStays")
                                {

                                    // After the last RoomStay, rS holds the number of stays and is
                                    // moved to the first unused slot. Every slot up to roomsRes
                                    // then gets all stay columns, with pricesRes empty price lines
                                    // each. Example: 2 stays and roomsRes 3 pad stay III once,
                                    // from III_IndxZ through III_HotNZ.
                                    rS++;
                                    short amountRooms = Convert.ToInt16(HotSpiderSettings.roomsRes);
                                    short amountPrices = Convert.ToInt16(HotSpiderSettings.pricesRes);
                                    for (short i = rS; i <= amountRooms; i++)
                                    {
                                        writer.WriteStartElement(counter[i] + "_IndxZ");
                                        writer.WriteString("");
                                        writer.WriteEndElement();
                                        writer.WriteStartElement(counter[i] + "_StatZ");
                                        writer.WriteString("");
                                        writer.WriteEndElement();
                                        writer.WriteStartElement(counter[i] + "_ID_Z");
                                        writer.WriteString("");
                                        writer.WriteEndElement();
                                        writer.WriteStartElement(counter[i] + "_TypZ");
                                        writer.WriteString("");
                                        writer.WriteEndElement();
                                        writer.WriteStartElement(counter[i] + "_DscrZ");
                                        writer.WriteString("");
                                        writer.WriteEndElement();
                                        for (short j = 1; j <= amountPrices; j++)
                                        {
                                            writer.WriteStartElement(counter[i] + "_" + counter[j] + "_vZ");
                                            writer.WriteString("");
                                            writer.WriteEndElement();
                                            writer.WriteStartElement(counter[i] + "_" + counter[j] + "_bZ");
                                            writer.WriteString("");
                                            writer.WriteEndElement();
                                            writer.WriteStartElement(counter[i] + "_" + counter[j] + "_PZ");
                                            writer.WriteString("");
                                            writer.WriteEndElement();
                                            writer.WriteStartElement(counter[i] + "_" + counter[j] + "_DZ");
                                            writer.WriteString("");
                                            writer.WriteEndElement();
                                        }
                                        writer.WriteStartElement(counter[i] + "_GAnzZ");
                                        writer.WriteString("");
                                        writer.WriteEndElement();
                                        writer.WriteStartElement(counter[i] + "_OvStZ");
                                        writer.WriteString("");
                                        writer.WriteEndElement();
                                        writer.WriteStartElement(counter[i] + "_bisZ");
                                        writer.WriteString("");
                                        writer.WriteEndElement();
                                        writer.WriteStartElement(counter[i] + "_vonZ");
                                        writer.WriteString("");
                                        writer.WriteEndElement();
                                        writer.WriteStartElement(counter[i] + "_TAZ");
                                        writer.WriteString("");
                                        writer.WriteEndElement();
                                        writer.WriteStartElement(counter[i] + "_HotCZ");
                                        writer.WriteString("");
                                        writer.WriteEndElement();
                                        writer.WriteStartElement(counter[i] + "_HotNZ");
                                        writer.WriteString("");
                                        writer.WriteEndElement();
                                    }
                                    iP = 0;
                                    rS = 0;
                                }
                            }
                        }
                        writer.WriteEndElement(); // shutting down the main element
                    }
                    catch (XmlException err)
                    {
                        WriteLog("RuntimeError: " + err);
                    }
                }
            }
            // Returned after the writer is disposed, so its buffered output is in the
            // StringBuilder. After an XmlException the log holds the error and the text written so
            // far is returned.
            return xmlChanged.ToString();
        }

        /// <summary>
        /// Finds the base folder in CONFIG.FPW under configPath. A line whose key before the first
        /// '=' is exactly Default supplies the base. DBF appends \dbf\ and LOG appends
        /// \ifc\internet\spider\, each in the three spellings shown; any other kindOfPath returns
        /// null. Example: Default=base with LOG gives base\ifc\internet\spider\.
        /// </summary>
        public static string getPath(string configPath, string kindOfPath)
        {
            // Config-Datei Lesen und Pfade ermitteln
            String path = null;
            string line = null;

            string pathToConfigFPW = configPath + "CONFIG.FPW";

            if (File.Exists(pathToConfigFPW))
            {
                using (StreamReader file = new StreamReader(pathToConfigFPW))
                {
                    // The file is read to the end, so with several Default lines the last one
                    // wins.
                    while ((line = file.ReadLine()) != null)
                    {
                        String[] keyValue = line.Split('=');
                        // The key is compared as written, case-sensitive and untrimmed. A value
                        // containing '=' is cut at it, and a line that reads just Default with no
                        // '=' makes keyValue[1] throw.
                        if (keyValue[0] == "Default")
                        {
                            if (kindOfPath.Equals("DBF") || kindOfPath.Equals("dbf") || kindOfPath.Equals("Dbf"))
                            {
                                path = keyValue[1] + "\\dbf\\";
                            }
                            else if (kindOfPath.Equals("LOG") || kindOfPath.Equals("log") || kindOfPath.Equals("Log"))
                            {
                                path = keyValue[1] + "\\ifc\\internet\\spider\\";
                            }
                        }
                    }
                }
            }
            else
            {
                // If the config file is missing, the program is asked to end and null is returned
                // should control come back.
                MessageBox.Show("Die Datei: " + pathToConfigFPW + " wurde nicht gefunden. Wenden sie sich bitte an den Support.", "Hotel-Spider - Fehlermeldung!");
                CloseApplication();
            }
            return path;
        }

        /// <summary>
        /// Die erste Zeile der Datei löschen
        /// </summary>
        /// <param name="path"></param>
        public static void prepareXMLforString(string path)
        {
            string[] logFileString = File.ReadAllLines(path);
            // WriteAllLines rewrites the remaining lines with a line end after each, in UTF-8
            // without a byte order mark. An empty file stays empty.
            File.WriteAllLines(path, logFileString.Skip(1).ToArray());
        }

        /// <summary>
        /// Die erste Zeile von der reserv_S.Log auslesen. Die Inhalten in der ersten Zeile sind stets Spaltennamen
        /// </summary>
        /// <param name="fileName">Reservierungs-Log-Datei: reserv_S.Log</param>
        /// <returns></returns>
        public static string GetColumns(string fileName)
        {
            // Read first line of the file as string
            string columns = "";

            if (File.Exists(fileName))
            {
                // Every header field becomes a char(30) column definition. Example: the header A,B
                // gives A char(30), B char(30). Names are not trimmed, so spaces around commas
                // carry into the SQL, and an empty file makes First() throw.
                string firstLine = File.ReadLines(fileName).First();
                // Get all tokens in first line (can include leadling/trailing empties)
                string[] csvColumns = firstLine.Split(',');
                foreach (var s in csvColumns) columns += s + " char(30), ";
                // Remove cuts the final comma and space left by the loop.
                columns = columns.Remove(columns.Length - 2);
            }
            else
            {
                // For a missing file the program is asked to end, and an empty column string is
                // returned should control come back.
                MessageBox.Show("Die Datei: " + fileName + " wurde nicht gefunden. Wenden sie sich bitte an den Support.", "Hotel-Spider - Fehlermeldung!");
                CloseApplication();
            }
            return columns;
        }

        /// <summary>
        /// Appends csvString to a monthly archive under the LOG folder,
        /// log\&lt;fileName&gt;_&lt;year&gt;\&lt;fileName&gt;_&lt;year&gt;-&lt;month&gt;.csv,
        /// creating the folders as needed. The month is not zero-padded, so month 3 gives -3 in the
        /// name.
        /// </summary>
        public static void WriteDataLog(string csvString, string fileName)
        {
            string path = getPath(HotSpiderSettings.localPath, "LOG") + "log\\";
            DateTime dt = DateTime.Now;

            if (!Directory.Exists(path)) Directory.CreateDirectory(path);
            string yearFolder = path + fileName + "_" + dt.Year + "\\";
            if (!Directory.Exists(yearFolder)) Directory.CreateDirectory(yearFolder);
            string monthFile = fileName + "_" + dt.Year + "-" + dt.Month;

            // A new month file first gets the header line of reserv_S.csv, so that file must exist
            // before the first call of each month. This read sits outside the try, so its
            // exceptions are not handled here.
            if (!File.Exists(yearFolder + monthFile + ".csv"))
            {
                csvString = File.ReadLines(getPath(HotSpiderSettings.localPath, "LOG") + "reserv_S.csv").First() + Environment.NewLine + csvString;
            }

            try
            {
                using (StreamWriter wFile = File.AppendText(yearFolder + monthFile + ".csv"))
                {
                    // WriteLine adds the only line end. ReceiveReservations passes text already
                    // trimmed at its end, so each call adds exactly one line.
                    wFile.WriteLine(csvString);
                }
            }
            catch (IOException err)
            {
                WriteLog("RuntimeError: " + err);
                MessageBox.Show("Ein Problem beim Schreiben in eine Daten-Log-Datei ist aufgetreten. Bitte wenden sie sich an den Support.", "Hotel-Spider - Fehlermeldung!");
                CloseApplication();
            }
        }

        /// <summary>
        /// Writes the children of each child of the root as one line, with a header line made from
        /// the element names of the first such child. Values are written as they are, without
        /// quoting, and are matched to the header only by position, so every Table needs the same
        /// columns in the same order. Tab mode pads values with tabs to 8-character stops so the
        /// columns line up; comma mode separates them with single commas.
        /// </summary>
        public static void GenerateCsvFromXml(string xmlString, string resultFileName, bool isTabDelimited)
        {
            
                var doc = XDocument.Parse(xmlString);
                List<int> columnLength = new List<int>();

                char delimiter = isTabDelimited ? '\t' : ',';

                // An empty root, with no child element, makes First() throw
                // InvalidOperationException.
                List<string> allColumns =
                    (from e in doc.Root.Elements().First().Elements()
                     select e.Name.LocalName).ToList();

                // A row longer than the header is written in full. In tab mode a row shorter than
                // the header makes vl[k] throw.
                List<List<string>> rows = (from e in doc.Root.Elements()
                                           select
                                               (from s in e.Elements()
                                                select s.Value).ToList()).ToList();

                rows.Insert(0, allColumns);
                int tabStops, remainder;
                if (isTabDelimited)
                {
                    for (int k = 0; k < allColumns.Count; k++)
                    {
                        int maxColumnLength = rows.Select(vl => vl[k].Length).Max();
                        // columnLength stores, for each column, the number of full 8-character
                        // blocks in its longest value, header included; the remainder is not used.
                        tabStops = Math.DivRem(maxColumnLength, 8, out remainder);
                        columnLength.Add(tabStops);
                    }
                }
                // FileMode.Create replaces an existing file of that name.
                using (var fs = new FileStream(resultFileName, FileMode.Create))
                using (var sw = new StreamWriter(fs))
                {
                    foreach (List<string> values in rows)
                    {
                        string line = string.Empty;
                        for (int k = 0; k < values.Count; k++)
                        {
                            string value = values[k];
                            line += value;
                            // Every value but the last of its row gets a trailing delimiter, and
                            // in tab mode the padding of its own column.
                            if (k < values.Count - 1)
                            {
                                if (isTabDelimited)
                                {
                                    int quotient = Math.DivRem(value.Length, 8, out remainder);
                                    // The tab count is the blocks of the column's longest value,
                                    // minus the blocks of this value, plus one. Example: a longest
                                    // value of 20 characters gives 2 blocks. A 3-character value
                                    // gets 3 tabs (stops 8, 16, 24) and a 17-character value gets
                                    // 1 tab, so the next column starts at 24 for both.
                                    int tabs = columnLength[k] - quotient + 1;
                                    for (int ij = 0; ij < tabs; ij++)
                                    {
                                        line += delimiter;
                                    }
                                }
                                else
                                {
                                    line += delimiter;
                                }
                            }
                        }
                        sw.WriteLine(line);
                    }
                }
        }

        // Verfügbarkeiten senden
        public static void SendInventories()
        {
            string inventories = HotSpiderSettings.ifcPath + "Inventories.xml";
            // Runs only when updates is "T" and an Inventories.xml is waiting in the ifc folder.
            if (HotSpiderSettings.updates.Equals("T") && File.Exists(inventories))
            {
                // The hotel system writes an XML declaration first, which cannot stand inside the
                // request. The file is put back whole before the post, so a cycle that can't reach
                // the channel leaves it for the next one, and it is deleted once sent.
                byte[] wholeFile = File.ReadAllBytes(inventories);
                prepareXMLforString(inventories);
                string xmlRQ = SpiderRQ.HotelInvCountNotifRQString(inventories);
                File.WriteAllBytes(inventories, wholeFile);
                string xmlRS = SendRQandGetRS(xmlRQ, HotSpiderSettings.url + "OTA_HotelInvCountNotif.php");
                WriteLog(xmlRS, "Verfügbarkeiten senden.");
                // Deletion does not look at the reply, so a reply carrying Error removes the file
                // too; only an exception from the post keeps it.
                File.Delete(inventories);
            }
        }

        // Zimmer abfragen
        public static void ReceiveRooms()
        {
            // Rooms are fetched only when rates is "T".
            if (HotSpiderSettings.rates.Equals("T"))
            {
                string xmlRS = SendRQandGetRS(SpiderRQ.Rooms(), HotSpiderSettings.url + "OTA_HotelDescriptiveInfo.php");
                WriteLog(xmlRS, "Zimmer abfragen.");
                // Only a Success reply replaces ZimmerInfo.xml. On any other reply the previous
                // file stays, and the reply is already in spider.Log.
                if (RSSuccess(xmlRS).Equals("Success"))
                {
                    File.WriteAllText(HotSpiderSettings.ifcPath + "ZimmerInfo.xml", ParseRoomsXML(MakeXmlValid(xmlRS)));
                }
            }
        }

        // Preispläne abfragen
        public static void ReceiveRatePlans()
        {
            if (HotSpiderSettings.rates.Equals("T"))
            {
                string xmlRS = SendRQandGetRS(SpiderRQ.RatePlans(), HotSpiderSettings.url + "OTA_HotelRatePlan.php");
                WriteLog(xmlRS, "Preispläne abfragen.");
                // As for rooms, RatePlans.xml is overwritten only by a Success reply.
                if (RSSuccess(xmlRS).Equals("Success"))
                {
                    File.WriteAllText(HotSpiderSettings.ifcPath + "RatePlans.xml", ParseRatePlanXML(MakeXmlValid(xmlRS)));
                }
            }
        }

        // Reservierungen empfangen
        public static void ReceiveReservations()
        {
            // path is the LOG folder, which holds reserv_S.csv and reserv_S.dbf. The ifc folder
            // from the settings holds Reservations.xml and the scratch file reserv_B.csv.
            string path = getPath(HotSpiderSettings.localPath, "LOG");
            string xmlRS = SendRQandGetRS(SpiderRQ.Reservation(), HotSpiderSettings.url + "OTA_HotelResNotif.php");
            WriteLog(xmlRS, "Reservierungen abfragen.");
            // Both checks parse the reply. NewReservationReceived keeps a Success reply without
            // any HotelReservation from reaching GenerateCsvFromXml.
            if (RSSuccess(xmlRS).Equals("Success") && NewReservationReceived(xmlRS))
            {
                xmlRS = MakeXmlValid(xmlRS);
                // Reservations.xml is overwritten each cycle and read again below, both for the
                // CSV and for the DataSet.
                File.WriteAllText(HotSpiderSettings.ifcPath + "Reservations.xml", ParseReservationXML(xmlRS));
                // reserv_S.csv collects every reservation, with its header written once when the
                // file is created. When it exists, the new CSV goes to reserv_B.csv, loses its
                // header line and is appended; the existing header is not compared with the new
                // columns.
                if (File.Exists(path + "reserv_S.csv"))
                { 
                GenerateCsvFromXml(File.ReadAllText(HotSpiderSettings.ifcPath + "Reservations.xml"), HotSpiderSettings.ifcPath + "reserv_B.csv", false);
                IEnumerable<string> dataLines = File.ReadAllLines(HotSpiderSettings.ifcPath + "reserv_B.csv").Skip(1);
                File.WriteAllLines(HotSpiderSettings.ifcPath + "reserv_B.csv", dataLines);
                // TrimEnd drops the final line end, so WriteDataLog and the WriteLine below each
                // add exactly one.
                string textToWrite = File.ReadAllText(HotSpiderSettings.ifcPath + "reserv_B.csv").TrimEnd();
                WriteDataLog(textToWrite, "Reservations");
                WriteLog("Es sind folgende Reservierungen eingetroffen:" + Environment.NewLine + textToWrite);
                WriteLog("Eingetroffene Reservierungen wurden bearbeitet.");
                using (StreamWriter wFile = File.AppendText(path + "reserv_S.csv"))
                {
                    wFile.WriteLine(textToWrite);
                }
                File.Delete(HotSpiderSettings.ifcPath + "reserv_B.csv");
                }
                else
                {
                // On the first run, the CSV with its header becomes reserv_S.csv itself, and only
                // its data lines go to reserv_B.csv for the logs. WriteDataLog runs after this, so
                // the header it copies for a new month file already exists.
                GenerateCsvFromXml(File.ReadAllText(HotSpiderSettings.ifcPath + "Reservations.xml"), path + "reserv_S.csv", false);
                IEnumerable<string> dataLines = File.ReadAllLines(path + "reserv_S.csv").Skip(1);
                File.WriteAllLines(HotSpiderSettings.ifcPath + "reserv_B.csv", dataLines);
                string textToWrite = File.ReadAllText(HotSpiderSettings.ifcPath + "reserv_B.csv").TrimEnd();
                WriteDataLog(textToWrite, "Reservations");
                WriteLog("Es sind folgende Reservierungen eingetroffen:" + Environment.NewLine + textToWrite); 
                WriteLog("Eingetroffene Reservierungen wurden bearbeitet.");
                    File.Delete(HotSpiderSettings.ifcPath + "reserv_B.csv");
                } 
                DataSet newReservations = new DataSet();
                // ReadXml infers one DataTable, named Table, from the repeated Table elements,
                // with columns in order of first appearance. DataSetIntoDBF reads Tables[0].
                newReservations.ReadXml(HotSpiderSettings.ifcPath + "Reservations.xml");

                // The dbf table is written only when both oleDb and reservations are "T".
                if (HotSpiderSettings.oleDb.Equals("T") && HotSpiderSettings.reservations.Equals("T"))
                {
                    // The table is created once, with its columns taken from the reserv_S.csv
                    // header.
                    if (!File.Exists(path + "reserv_S.dbf"))
                    {
                        if (File.Exists(path + "reserv_S.csv"))
                        {
                            string columns = GetColumns(path + "reserv_S.csv");
                            HotelInterfaceTools.CreateDBFTableOleDb(path, columns);
                        }
                        else
                        {
                            WriteLog("Die Datei reserv_S.csv wurde nicht gefunden.");
                            MessageBox.Show("Bitte wenden sie sich an den Support.", "Hotel-Spider Fehlermeldung");
                            CloseApplication();
                        }
                    }
                    if (File.Exists(path + "reserv_S.csv"))
                    {
                        // The INSERT uses this header as its column list, while the values follow
                        // the DataTable's column order, so both orders must agree.
                        string columns = File.ReadLines(path + "reserv_S.csv").First();
                        HotelInterfaceTools.DataSetIntoDBF(path, "reserv_S", columns, newReservations);
                    }
                    else
                    {
                        WriteLog("Die Datei reserv_S.csv wurde nicht gefunden.");
                        MessageBox.Show("Bitte wenden sie sich an den Support.", "Hotel-Spider Fehlermeldung");
                        CloseApplication();
                    }
                }

                if (File.Exists(Application.StartupPath + "\\ResCon.exe") && HotSpiderSettings.confirm.Equals("T"))
                {
                    // Process.Start does not wait for the started program to finish.
                    Process.Start(Application.StartupPath + "\\ResCon.exe");
                }
            }
        }

        // Log-Datei prüfen, ob sie älter als einen Monat ist. 
        public static void CheckLogFile(string fileName)
        {
            // Archives fileName.Log in the LOG folder once a month. On day 1, if no archive for
            // the previous month exists yet, the log is copied to
            // log\<fileName>_<year>\<fileName>_<year>-<month>.Log and then deleted. Example: on
            // the first of January the target is the December file in the previous year's folder.
            string path = getPath(HotSpiderSettings.localPath, "LOG");
            if (File.Exists(path + fileName + ".Log"))
            {
                DateTime dt = DateTime.Now;

                int year = dt.Year;
                int month = dt.Month;

                if (month != 1)
                {
                    month--;
                }
                else
                {
                    month = 12;
                    year--;
                }

                // The folders are created on every call while the log exists, whatever the day.
                if (!Directory.Exists(path + "log\\")) Directory.CreateDirectory(path + "log\\");
                string yearFolder = path + "log\\" + fileName + "_" + year + "\\";
                if (!Directory.Exists(yearFolder)) Directory.CreateDirectory(yearFolder);
                string lastMonthLog = yearFolder + fileName + "_" + year + "-" + month + ".Log";

                // Once the archive exists, later day-1 runs do nothing, so lines written later on
                // day 1 stay in the live log until the next month's turn. If the program does not
                // run on day 1, no archive is made that month.
                if (dt.Day == 1 && !File.Exists(lastMonthLog))
                {
                    File.Copy(path + fileName + ".Log", lastMonthLog);
                    File.Delete(path + fileName + ".Log");
                }
            }
        }

        /// <summary>
        /// Die Methode überprüft, ob die angegebene Site erreichbar ist.
        /// </summary>
        /// <param name="checkSite">Die Site zum Testen</param>
        /// <returns>Bei einer Namensauflösung TRUE</returns>
        public static bool DnsTestSuc(string checkSite)
        {
            try
            {
                // Only name resolution is tried; no connection is opened. Any exception, such as
                // SocketException for an unknown host or ArgumentNullException for null, answers
                // false.
                Dns.GetHostEntry(checkSite);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
