/*
 * Keeps link-shortener accounts in memory, keyed by user name, and saves them to XML and loads
 * them back. Write walks GetUserList and encrypts each API key with Cypher.EncryptString. Read
 * rebuilds a fresh collection, decrypts each key with Cypher.DecryptString and adds the account
 * through AddUser. The two methods must agree on the element names BitLyData, User, UserName and
 * APIKey, and on the same Cypher pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using CommonUtilities;

namespace Presentweets
{
    /// <summary>
    /// A collection and XML parser for BiTLY authenticated users.
    /// </summary>
    public class BitLyAuthenticatedUsers
    {
        /// <summary>
        /// The collection of users, indexed by the username.
        /// </summary>
        private IDictionary<string, BitLyAuthenticatedUser> users;

        /// <summary>
        /// Instantiates a new collection of BitLy authenticated users.
        /// </summary>
        public BitLyAuthenticatedUsers()
        {
            // The default comparer is ordinal and case-sensitive, so "Bob" and "bob" are stored as
            // two separate accounts.
            users = new Dictionary<string, BitLyAuthenticatedUser>();
        }

        /// <summary>
        /// Adds a new user (or update user), replacing any user with the same screenname.
        /// </summary>
        /// <param name="user">The user to add to the collection.</param>
        public void AddUser(BitLyAuthenticatedUser user)
        {
            // The indexer setter overwrites an existing key, so adding a second account with the
            // same name silently replaces the first one. A null UserName throws
            // ArgumentNullException.
            users[user.UserName] = user;
        }

        /// <summary>
        /// Removes a user by name.
        /// </summary>
        /// <param name="userName">The username of the user to remove.</param>
        /// <returns>true if the user existed in the collection, and false otherwise.</returns>
        public Boolean RemoveUser(String userName)
        {
            // Dictionary.Remove returns false for an absent name instead of throwing.
            return users.Remove(userName);
        }

        /// <summary>
        /// Gets a user from the list or returns null if it is not found.
        /// </summary>
        /// <param name="screenName">The screenname of the user.</param>
        /// <returns>A BitLyAuthenticatedUser if it was found, or a null object otherwise.</returns>
        public BitLyAuthenticatedUser GetUser(String screenName)
        {
            try
            {
                // A missing key throws KeyNotFoundException, which is turned into null below. A
                // null name throws ArgumentNullException, which is not caught here.
                return users[screenName];
            }
            catch(KeyNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns an IList of the authenticated users managed by this object.
        /// </summary>
        /// <returns>An IList of authenticated users.</returns>
        public IList<BitLyAuthenticatedUser> GetUserList()
        {
            // This builds a new list, so callers can change it without affecting the stored
            // accounts. The order follows dictionary enumeration, which is not guaranteed to match
            // the order of insertion.
            IList<BitLyAuthenticatedUser> list = new List<BitLyAuthenticatedUser>();

            foreach(KeyValuePair<String, BitLyAuthenticatedUser> pair in users)
            {
                list.Add(pair.Value);
            }

            return list;
        }

        /// <summary>
        /// Writes an XML representation of the BitLy users into the passed Stream.
        /// </summary>
        /// <param name="users">The authenticated users being managed.</param>
        /// <param name="outputStream">A stream that authenctiation data will be written to. The stream must be open and writable.</param>
        public static void Write(BitLyAuthenticatedUsers users, System.IO.Stream outputStream)
        {
            if (!outputStream.CanWrite)
            {
                throw new System.IO.IOException("Cannot write into the Stream");
            }

            // The writer is flushed at the end but never closed, so the stream stays open and
            // remains the caller's to close.
            XmlTextWriter writer = new XmlTextWriter(outputStream, UTF8Encoding.UTF8);
            writer.Formatting = Formatting.Indented;

            writer.WriteStartDocument();

            // The output has the shape BitLyData > User > (UserName, APIKey), with one User
            // element for each stored account.
            writer.WriteStartElement("BitLyData");

            IList<BitLyAuthenticatedUser> userList = users.GetUserList();

            foreach (BitLyAuthenticatedUser user in userList)
            {
                writer.WriteStartElement("User");

                writer.WriteStartElement("UserName");
                writer.WriteString(user.UserName);
                writer.WriteEndElement();

                writer.WriteStartElement("APIKey");
                // Only the key is encrypted, and the user name is written as plain text. Read
                // depends on Cypher.DecryptString to reverse this exact transformation.
                writer.WriteString(Cypher.EncryptString(user.APIKey));
                writer.WriteEndElement();

                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            writer.WriteEndDocument();
            // Flush pushes the buffered XML into the stream. Without it, the output could be
            // incomplete when the caller closes the stream.
            writer.Flush();
        }

        /// <summary>
        /// Reads the BitLy Authentication data from the passed stream that contains the XML representing this data.
        /// </summary>
        /// <param name="inputStream">The XML source to read credentials from.</param>
        public static BitLyAuthenticatedUsers Read(System.IO.Stream inputStream)
        {
            if (!inputStream.CanRead)
            {
                throw new System.IO.IOException("Cannot read from the Stream");
            }

            BitLyAuthenticatedUsers users = new BitLyAuthenticatedUsers();

            using (XmlTextReader reader = new XmlTextReader(inputStream))
            {
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                reader.XmlResolver = null;

                while (reader.Read())
                {
                    // The outer loop scans every node and acts only when it reaches a User start
                    // tag. Everything outside User elements is ignored.
                    if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("User"))
                    {
                        String userName = null;
                        String APIKey = null;

                        // This loop moves one node at a time until it reaches the closing User
                        // tag. Child elements with other names are skipped.
                        while (reader.NodeType != XmlNodeType.EndElement || !reader.Name.Equals("User"))
                        {
                            reader.Read();
                            if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("UserName"))
                            {
                                // This step moves from the start tag onto its text node, so Value
                                // holds the element's text content.
                                reader.Read();
                                userName = reader.Value;
                            }
                            else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("APIKey"))
                            {
                                reader.Read();
                                APIKey = Cypher.DecryptString(reader.Value);
                            }
                        }

                        // A User missing either child is dropped. If two User entries share a
                        // name, the later one wins through AddUser.
                        if (userName != null && APIKey != null)
                        {
                            users.AddUser(new BitLyAuthenticatedUser(userName, APIKey));
                        }
                    }
                }

                // Returning inside the using block still disposes the reader once the value is
                // produced.
                return users;
            }
        }
    }

    /// <summary>
    /// Represents a BitLy User, authenticated by an API Key.
    /// </summary>
    public class BitLyAuthenticatedUser
    {
        /// <summary>
        /// Gets or sets the user name for this user.
        /// </summary>
        public String UserName { get; set; }

        /// <summary>
        /// Gets or sets the API Key for this user.
        /// </summary>
        public String APIKey { get; set; }

        /// <summary>
        /// Instantiates a new user with the passed user name and API Key.
        /// </summary>
        public BitLyAuthenticatedUser(String userName, String APIKey)
        {
            this.UserName = userName;
            this.APIKey = APIKey;
        }

        /// <summary>
        /// Returns the users username (login) associated with this instance.
        /// </summary>
        /// <returns>Returns the username (login) for BitLy that is managed by this instance.</returns>
        public override string ToString()
        {
            // Only the name is returned, so the key never appears in the text form of this object.
            return UserName;
        }
    }
}
