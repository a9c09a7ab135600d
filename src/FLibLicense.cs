/*
 * Reads an encrypted XML licence file from the current directory and copies the first row of its
 * "Licence" table into properties. It then checks that row against the caller's GUID, this
 * machine's name and, when enabled, an expiry date. All checking runs once in the constructor, and
 * failures are caught and recorded in ErrorCode, Exception and IsValid instead of reaching the
 * caller. For expiring licences, two temp files hold the last start time, so a clock set back by
 * twelve hours or more is detected.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace FuncLib
{
    public sealed class FLibLicense
    {
        public string Application
        {
            get; private set;
        }

        public string Customer
        {
            get; private set;
        }

        public DateTime ExpirationDate
        {
            get; private set;
        }

        public bool ExpirationDateEnabled
        {
            get; private set;
        }

        public Guid GUID
        {
            get; private set;
        }

        public FLibLicenseErrorCodes ErrorCode
        {
            get; private set;
        }

        public Exception Exception
        {
            get; private set;
        }

        public int Nodes
        {
            get; private set;
        }

        /// <summary>
        /// Whole days left until ExpirationDate, set only when expiry is enabled and otherwise left
        /// at zero. Convert.ToInt32 rounds rather than truncates, so 2.6 days gives 3.
        /// </summary>
        public int RemaingTrialDays
        {
            get; private set;
        }

        public string Server
        {
            get; private set;
        }

        public bool IsValid
        {
            get; private set;
        }

        public DateTime LastStartDateTime
        {
            get; private set;
        }

        public FLibLicense(Guid applicationGUID, string AssemblyTitle=null)
        {
            checkLicense(applicationGUID, AssemblyTitle);
        }

        /// <summary>
        /// Decrypts the file with a fixed Rijndael key and IV and zero padding, then parses the
        /// plaintext as XML into a DataSet. Any I/O, decryption or XML failure propagates to the
        /// catch block in checkLicense.
        /// </summary>
        private DataSet getDataSet(string file)
        {
            Rijndael rijndaelCSP = Rijndael.Create();
            rijndaelCSP.IV = Encoding.ASCII.GetBytes("XqGsQwQ8p3kIoVlp".PadRight(16, 'x'));
            rijndaelCSP.Key = Encoding.ASCII.GetBytes("qizxhcn251b2pgei".PadRight(16, 'x'));
            rijndaelCSP.Padding = PaddingMode.Zeros;

            DataSet xdsrecords = new DataSet();
            using (var f = new FileStream(file, FileMode.Open, FileAccess.Read))
            {
                using (var c = new CryptoStream(f, rijndaelCSP.CreateDecryptor(), CryptoStreamMode.Read))
                {
                    xdsrecords.ReadXml(c);
                    c.Close();
                    f.Close();
                }
            }
            return xdsrecords;
        }

        private void checkLicense(Guid applicationGUID, string AssemblyTitle=null)
        {
            try
            {
                // With no title given, the name comes from this assembly's AssemblyTitle
                // attribute. If there is no such attribute, AssemblyTitle stays null and the file
                // looked for is just ".lic".
                if (AssemblyTitle==null)
                {
                    AssemblyTitleAttribute attribute = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute));
                    if (attribute!=null)
                    {
                        AssemblyTitle = attribute.Title;
                    }
                }

                var licFile = Path.Combine(FLibHelper.GetCurrentDirectory(), AssemblyTitle + ".lic");

                // Falls back to the first *.lic file in the directory; which file counts as first
                // depends on the order Directory.GetFiles returns.
                if (!File.Exists(licFile))
                {
                    var files = Directory.GetFiles(FLibHelper.GetCurrentDirectory(), "*.lic");
                    if (files.Length == 0)
                    {
                        ErrorCode = FLibLicenseErrorCodes.LicenseNotFound;
                        // ErrorCode is set before throwing so that the catch block keeps this
                        // specific code instead of replacing it with UnknownError.
                        throw new Exception(FLibEnums.GetEnumDescription(ErrorCode));
                    }
                    licFile = files[0];
                }

                var dataSet = getDataSet(licFile);
                var table = dataSet.Tables["Licence"];

                // Only the first row is read. A missing table, row or column, or a value that is
                // not stored as bool or DateTime for the direct casts, throws and ends as
                // UnknownError.
                Application = table.Rows[0]["Application"].ToString();
                Customer = table.Rows[0]["Customer"].ToString();
                ExpirationDateEnabled = (bool)table.Rows[0]["ExpirationDateEnabled"];
                ExpirationDate = (DateTime)table.Rows[0]["ExpirationDate"];
                GUID = new Guid(table.Rows[0]["GUID"].ToString());
                Nodes = Convert.ToInt32(table.Rows[0]["Nodes"].ToString());
                Server = table.Rows[0]["Server"].ToString();

                if (GUID != applicationGUID)
                {
                    ErrorCode = FLibLicenseErrorCodes.InvalidGuid;
                    throw new Exception(FLibEnums.GetEnumDescription(ErrorCode));
                }

                // An empty Server field licenses any machine, and the name comparison ignores
                // case.
                if (!string.IsNullOrEmpty(Server) && Server.ToUpper() != Environment.MachineName.ToUpper())
                {
                    ErrorCode = FLibLicenseErrorCodes.InvalidServer;
                    throw new Exception(FLibEnums.GetEnumDescription(ErrorCode));
                }

                if (ExpirationDateEnabled)
                {
                    if (DateTime.Now > ExpirationDate)
                    {
                        ErrorCode = FLibLicenseErrorCodes.LicenseHasExpired;
                        throw new Exception(FLibEnums.GetEnumDescription(ErrorCode));
                    }

                    FLibStringTransformer transformer = new FLibStringTransformer();
                    // The last start time is kept in two copies: one under ALLUSERSPROFILE, named
                    // by the GUID without dashes, and one under TEMP, named after the licence
                    // file. If only one copy exists it is copied over the missing one, so deleting
                    // a single file does not reset the record.
                    string tempFile1 = Environment.GetEnvironmentVariable("ALLUSERSPROFILE") + @"\" + applicationGUID.ToString().Replace("-", string.Empty)+ ".tmp";
                    FileInfo fi = new FileInfo(licFile);
                    string tempFile2 = Environment.GetEnvironmentVariable("TEMP") + @"\" + fi.Name.Replace(".lic", ".tmp");
                    string dateString = transformer.Encrypt(DateTime.Now.ToString());


                    if (!File.Exists(tempFile1) && !File.Exists(tempFile2))
                    {
                        createTempFile(tempFile1, dateString);
                        createTempFile(tempFile2, dateString);
                    }
                    else if (File.Exists(tempFile1) && !File.Exists(tempFile2))
                    {
                        File.Copy(tempFile1, tempFile2);
                    }
                    else if (File.Exists(tempFile2) && !File.Exists(tempFile1))
                    {
                        File.Copy(tempFile2, tempFile1);
                    }
                    string[] sFiles = new string[2] { tempFile1, tempFile2 };

                    // Only one of the two copies, picked at random, is read and compared.
                    Random random = new Random();
                    int rFile = random.Next(0, 2);
                    StreamReader sr = new StreamReader(sFiles[rFile]);
                    dateString = sr.ReadLine();
                    dateString = transformer.Decrypt(dateString);
                    sr.Close();

                    // If parsing fails, dt is DateTime.MinValue and the check below passes.
                    DateTime.TryParse(dateString, out DateTime dt);
                    LastStartDateTime = dt;

                    // Example: if the stored start is 10:00 tomorrow and now is 20:00 today, now
                    // plus 12 hours is 08:00 tomorrow, which is not later than 10:00, so a clock
                    // change is reported.
                    if (DateTime.Now.AddHours(12) <= dt)
                    {
                        ErrorCode = FLibLicenseErrorCodes.DateTimeChangeDetected;
                        throw new Exception(FLibEnums.GetEnumDescription(ErrorCode));
                    }

                    // Both copies are rewritten with the current time, so the next start compares
                    // against this run.
                    dateString = transformer.Encrypt(DateTime.Now.ToString());
                    createTempFile(tempFile1, dateString);
                    createTempFile(tempFile2, dateString);

                    TimeSpan ts = ExpirationDate - DateTime.Now;
                    RemaingTrialDays = Convert.ToInt32(ts.TotalDays);
                }

                IsValid = true;
            }
            catch (Exception ex)
            {
                // Codes set by the checks above survive here; any other exception, with ErrorCode
                // still None, becomes UnknownError.
                if (ErrorCode == FLibLicenseErrorCodes.None)
                    ErrorCode = FLibLicenseErrorCodes.UnknownError;
                Exception = ex;
                IsValid = false;
            }
        }

        /// <summary>
        /// Overwrites the file with the content as a single line. It then sets the creation, access
        /// and write times to 7 to 41 days in the past, because the upper bound of Random.Next is
        /// exclusive, so the timestamps show an earlier date than the real write.
        /// </summary>
        private void createTempFile(string FileName, string Content)
        {
            StreamWriter sw = new StreamWriter(FileName, false);
            sw.WriteLine(Content);
            sw.Flush();
            sw.Close();
            Thread.Sleep(100);

            Random R = new Random();
            DateTime dt = DateTime.Now.AddDays(R.Next(7, 42) * -1);
            File.SetCreationTime(FileName, dt);
            File.SetLastAccessTime(FileName, dt);
            File.SetLastWriteTime(FileName, dt);
        }
    }
}
