/*
 * Defines an attribute that carries a key string and a description string, both given to the
 * constructor and kept in plain read-write properties.
 */
using System;

namespace Expand.Security {
    public class SecurityItemInfoAttribute : Attribute{

        string fKey;
        string fDescription;

        public SecurityItemInfoAttribute(string Key, string Description) {
            this.Key = Key;
            this.Description = Description;
        }

        public string Key {
            get { return fKey; }
            set { fKey = value; }
        }

        public string Description {
            get { return fDescription; }
            set { fDescription = value; }
        }
    }

}
