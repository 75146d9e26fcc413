/*
 * Represents a client's login identity and its pipe-separated string form. Decode splits a string
 * into version, hardware key, session id, user id, username, auth token and an optional disconnect
 * flag. RawIdentificationId joins the first six of these back together. IsValid only counts the
 * parts, and ConnectionKey pairs the hardware key with the session id.
 */
using System;
using System.Linq;
using System.Diagnostics;
using Expand.Core;
using Expand.Core.Setting;

namespace Expand.Data
{
    public class ExpandLoginIdentity
    {
        public const int AnonymousUserId = -1;
        public const string AnonymousUsername = "TestCommunicationUser";
        public const string AnonymousPassword = "<anonymous-password>";

        private string fUsername;

        public string Username
        {
            get { return fUsername; }
            set { fUsername = value; }
        }

        private long _clientVersion;

        // This constructor is used when an existing RawIdentificationId must be parsed into its constituent parts.
        public ExpandLoginIdentity
        (
            string ClientVersion, 
            string HardwareKey, 
            Int32 SessionId, 
            int UserID, 
            string Username, 
            string AuthToken,
            bool Disconnect
        )
        {
            

            fHardwareKey = HardwareKey;
            fSessionId = SessionId;

            // Throws FormatException when the version part is not a whole number, so Decode fails
            // on such input.
            _clientVersion = long.Parse(ClientVersion);

            

            fUserId = UserID;
            fUsername = Username;
            fAuthToken = AuthToken;
            fDisconnect = Disconnect;



            
        }

        // This constructor is used when a RawIdentificationId must be generated from the individual parts.
        public ExpandLoginIdentity(int UserId, string Username)
        {


            fHardwareKey = GetHardwareKey();
            // This is the Terminal Services session id of the running process.
            fSessionId = Process.GetCurrentProcess().SessionId;


            fUserId = UserId;
            fUsername = Username;
            // The version number's string form must parse as a long. AuthToken stays null and
            // Disconnect stays false for identities built this way.
            _clientVersion = long.Parse(CommonModule.GetVersionNumber<XmlClientSetting>().ToString());
        }

        public bool IsAnonymous
        {
            get { return UserId == AnonymousUserId; }
        }

        public static string GetHardwareKey()
        {
            return "";
        }

        public long ClientVersion
        {
            get { return _clientVersion; }
            set { _clientVersion = value; }
        }
        

        public static ExpandLoginIdentity Decode(string RawIdentificationId)
        {
            // No part may contain '|': a username such as a|b shifts every later field. With fewer
            // than six parts the index lookup throws. With exactly seven parts, the last must read
            // True or False in any case for Convert.ToBoolean, and with eight or more parts the
            // flag is not read at all.
            string[] IdParts = RawIdentificationId.Split("|".ToCharArray());

            bool disconnect = false;

            if (IdParts.Length == 7) // Includes the Disconnect flag.
                disconnect = Convert.ToBoolean(IdParts[6]);

            return new ExpandLoginIdentity
            (
                IdParts[0],
                IdParts[1],
                int.Parse(IdParts[2]),
                int.Parse(IdParts[3]),
                IdParts[4],
                IdParts[5],
                disconnect
            );
        }

        public string RawIdentificationId
        {
            get
            {
                // The disconnect flag is not written, so decoding this string always yields
                // Disconnect false. A null AuthToken is joined as an empty part: version 12, key
                // hk, session 1, user 5, name admin and no token give "12|hk|1|5|admin|".
                return String.Join("|", new string[]
                {
                    ClientVersion.ToString(),
                    HardwareKey,
                    SessionId.ToString(),
                    UserId.ToString(),
                    Username,
                    AuthToken

                });
            }
        }

        // Returns false when empty or when it has fewer than six parts.
        public static bool IsValid(string RawIdentificationId)
        {
            // Passing this check does not mean Decode succeeds, because non-numeric version,
            // session or user parts still throw there.
            if (String.IsNullOrEmpty(RawIdentificationId) || RawIdentificationId.Split("|".ToCharArray()).Length < 6)
                return false;
            else
                return true; // Does not check password correctness.
        }

        private int fUserId;

        public int UserId
        {
            get { return fUserId; }
            set { fUserId = value; }
        }

        private string fAuthToken;

        public string AuthToken
        {
            get { return fAuthToken; }
            set { fAuthToken = value; }
        }

        private string fHardwareKey;


        public string HardwareKey
        {
            get { return fHardwareKey; }
        }

        private int fSessionId;



        public int SessionId
        {
            get { return fSessionId; }
        }

        public string ConnectionKey
        {
            get
            {
                // Two identities from the same machine key and process session share this key
                // regardless of which user they hold.
                return HardwareKey + "|" + SessionId.ToString();
            }
        }
        private bool fDisconnect;

        public bool Disconnect
        {
            get { return fDisconnect; }
        }


        private DateTime _lastActivityDate;

        public DateTime LastActivityDate
        {
            get { return _lastActivityDate; }
            set { _lastActivityDate = value; }
        }

        private DateTime _lastAuthCheckDate;

        public DateTime LastAuthCheckDate
        {
            get { return _lastAuthCheckDate; }
            set { _lastAuthCheckDate = value; }
        }

    }
}
