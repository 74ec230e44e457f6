/*
 * Holds the add-in's options and turns them into XML and back with XmlSerializer, which needs the
 * public parameterless constructor and the public read/write properties below. On reading, the
 * serializer runs the constructor first and then calls the setter of each property found in the
 * XML, so missing elements keep their defaults. EndString is the only property that reshapes its
 * value on assignment. Write and Read check the stream's direction first and wrap any serializer
 * failure in an IOException that keeps the original as the inner exception.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Presentweets
{
    public class Configuration
    {
        private string endString;
        private bool enabled;
        private bool displayTweetStatus;
        private string lastLoggedInUser;
        private string lastBitLyLoggedInUser;
        private bool bitLyURLShortenerEnabled;
        private string uiCulture;

        /// <summary>
        /// Because deserialization starts here, a file without an Enabled or UICulture element
        /// yields false and "en". LastLoggedInUser and LastBitLyLoggedInUser are not set, so they
        /// stay null.
        /// </summary>
        public Configuration()
        {
            this.Enabled = false;
            this.DisplayTweetStatus = false;
            this.EndString = "";
            this.UICulture = "en";
        }

        public bool Enabled
        {
            get { return this.enabled; }
            set { this.enabled = value; }
        }

        public bool DisplayTweetStatus
        {
            get { return this.displayTweetStatus; }
            set { this.displayTweetStatus = value; }
        }

        public string EndString
        {
            get { return this.endString; }
            // Stores the trimmed text with exactly one leading space, or "" for blank text. For
            // example, "  #talk " becomes " #talk" and "   " becomes "". Because a stored " #talk"
            // trims back to "#talk" when read again, writing and reading repeats the same value.
            set
            {
                if (value == null) throw new ArgumentNullException();
                this.endString = value.Trim().Length == 0 ? "" : " " + value.Trim();
            }
        }

        public string LastLoggedInUser
        {
            get { return this.lastLoggedInUser; }
            set { this.lastLoggedInUser = value; }
        }

        public string LastBitLyLoggedInUser
        {
            get { return this.lastBitLyLoggedInUser; }
            set { this.lastBitLyLoggedInUser = value; }
        }

        public bool BitLyURLShortenerEnabled
        {
            get { return this.bitLyURLShortenerEnabled; }
            set { this.bitLyURLShortenerEnabled = value; }
        }

        public string UICulture
        {
            get { return this.uiCulture; }
            set { this.uiCulture = value; }
        }

        public override string ToString()
        {
            string result = "";
            result += "Presentweets enabled: " + this.Enabled.ToString() + "\n";
            result += "Display tweet status: " + this.DisplayTweetStatus.ToString() + "\n";
            result += "End string: \"" + this.EndString + "\"\n";
            result += "Last logged in user: \"" + this.LastLoggedInUser + "\"\n";
            result += "Last bit.ly logged in user: \"" + this.LastBitLyLoggedInUser + "\"\n";
            result += "UI Culture (language): \"" + this.UICulture + "\"\n";
            return result;
        }

        /// <summary>
        /// The StreamWriter is flushed so that buffered XML reaches the stream. It is not disposed,
        /// so the caller's stream stays open and remains the caller's to close.
        /// </summary>
        public static void Write(Configuration configuration, Stream outputStream)
        {
            if (!outputStream.CanWrite)
            {
                throw new IOException("Cannot write into the Stream");
            }
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Configuration));
                TextWriter writer = new StreamWriter(outputStream);
                serializer.Serialize(writer, configuration);
                writer.Flush();
            }
            catch (Exception e)
            {
                throw new IOException("Could not write the Configuration object", e);
            }

        }

        public static Configuration Read(Stream inputStream)
        {
            if (!inputStream.CanRead)
            {
                throw new IOException("Cannot read from the Stream");
            }

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Configuration));
                TextReader reader = new StreamReader(inputStream);
                XmlReaderSettings settings = new XmlReaderSettings();
                // The reader refuses documents that contain a DTD, and with no XmlResolver it does
                // not load external resources while parsing.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                Configuration configuration = (Configuration) serializer.Deserialize(XmlReader.Create(reader, settings));
                return configuration;
            }
            catch (Exception e)
            {
                throw new IOException("Cound not read the Configuration object", e);
            }

        }
    }
}
