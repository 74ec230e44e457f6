using System.Collections.Generic;
using System.IO;

namespace CommonUtilities.TwitterAPI
{
    /// <summary>
    /// The Twitter accounts authenticated by OAuth, indexed by screen name. The storage and its
    /// encrypted XML form are those of <see cref="OAuthDataCollection"/>.
    /// </summary>
    public class AuthenticatedUsers
    {
        private OAuthDataCollection oauthData;

        public AuthenticatedUsers() : this(new OAuthDataCollection())
        {
        }

        private AuthenticatedUsers(OAuthDataCollection oauthData)
        {
            this.oauthData = oauthData;
        }

        /// <returns>The user, or null when there is none with that screen name.</returns>
        public AuthenticatedUser GetUser(string screenName)
        {
            OAuthUserData data = this.oauthData.GetUser(screenName);
            return data == null ? null : new AuthenticatedUser(data);
        }

        public IList<AuthenticatedUser> GetUserList()
        {
            IList<AuthenticatedUser> list = new List<AuthenticatedUser>();
            foreach (OAuthUserData data in this.oauthData.GetUserList())
                list.Add(new AuthenticatedUser(data));
            return list;
        }

        public bool RemoveUser(string screenName)
        {
            return this.oauthData.RemoveUser(screenName);
        }

        /// <summary>
        /// Adds the user, or replaces the tokens of the one with the same screen name.
        /// </summary>
        public void SetUserOAuthData(OAuthUserData data)
        {
            this.oauthData.AddUser(data);
        }

        public static void Write(AuthenticatedUsers users, Stream outputStream)
        {
            OAuthDataCollection.Write(users.oauthData, outputStream);
        }

        public static AuthenticatedUsers Read(Stream inputStream)
        {
            return new AuthenticatedUsers(OAuthDataCollection.Read(inputStream));
        }
    }

    public class AuthenticatedUser
    {
        public OAuthUserData OAuthData { get; private set; }

        public AuthenticatedUser(OAuthUserData oauthData)
        {
            this.OAuthData = oauthData;
        }

        public override string ToString()
        {
            return this.OAuthData.ToString();
        }
    }
}
