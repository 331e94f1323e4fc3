/*
 * Builds database connection settings from an XML ConnectionInfo element and writes them back out
 * as one. The ConnectionInfo constructor reads each child element and fills gaps with defaults
 * taken from the Meta value, product settings or fixed numbers. It throws FormatException on
 * numbers or booleans it cannot parse. User name and password are held in plain form; the User and
 * Pass properties expose them through Crypt encryption and accept encrypted input, while UserPlain
 * and PassPlain bypass it. DbConnectInfo adds enable, plain-storage and Windows-auth flags and a
 * design data source name, read from and written as siblings of the ConnectionInfo element inside
 * a parent element.
 */
using ReportETLConfigure.LIB;
using ReportETLConfigure.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ReportETLConfigure.ETL
{
    /// <summary>
    /// Holds one connection's settings. Only the constructor and derived classes set the retry,
    /// command timeout and flag values, while Server, Name, the credentials and DbConTimeOut stay
    /// publicly writable.
    /// </summary>
    public class ConnectionInfo
    {
        /// <summary>
        /// Kept in plain form; User encrypts on read and decrypts on write.
        /// </summary>
        private string _user;
        private string _pass;

        /// <summary>
        /// Every element name shares the BomETLConfigure.ns namespace, so lookups match only
        /// elements in that namespace.
        /// </summary>
        public static XName PConInfo = BomETLConfigure.ns + "ConnectionInfo";
        public static XName PServer = BomETLConfigure.ns + "Server";
        public static XName PName = BomETLConfigure.ns + "Name";
        public static XName PUser = BomETLConfigure.ns + "User";
        /// <summary>
        /// The Plain variants name elements whose text is taken as-is rather than passed through
        /// Crypt.Decrypt.
        /// </summary>
        public static XName PUserPlain = BomETLConfigure.ns + "UserPlain";
        public static XName PPass = BomETLConfigure.ns + "Pass";
        public static XName PPassPlain = BomETLConfigure.ns + "PassPlain";
        public static XName PDbConTimeOut = BomETLConfigure.ns + "DbConTimeOut";
        public static XName PDbConRetryCnt = BomETLConfigure.ns + "DbConRetryCnt";
        public static XName PDbConRetryInt = BomETLConfigure.ns + "DbConRetryInt";
        public static XName PDbCmdTimeOut = BomETLConfigure.ns + "DbCmdTimeOut";
        public static XName PTrustedCon = BomETLConfigure.ns + "TrustedCon";
        public static XName PPooling = BomETLConfigure.ns + "Pooling";
        public static XName PPoolMaxSize = BomETLConfigure.ns + "PoolMaxSize";
        public static XName PPoolMinSize = BomETLConfigure.ns + "PoolMinSize";

        public string Server { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Each read returns a fresh Crypt.Encrypt of the stored value, and each write stores
        /// Crypt.Decrypt of the given text. Serialized XML therefore carries the encrypted form,
        /// while code using UserPlain sees the plain one.
        /// </summary>
        public string User
        {
            get
            {
                Crypt cp = new Crypt();
                string ret = cp.Encrypt(_user);
                ReportETLConfigure.Log.Logger.Instance.Debug("User get");

                return ret;
            }
            set
            {
                Crypt cp = new Crypt();
                _user = cp.Decrypt(value);
                ReportETLConfigure.Log.Logger.Instance.Debug("User set");
            }
        }
        /// <summary>
        /// Direct access to the stored user name, with no encryption step.
        /// </summary>
        public string UserPlain { get { return _user; } set { _user = value; } }
        /// <summary>
        /// Works like User, for the password.
        /// </summary>
        public string Pass
        {
            get
            {
                Crypt cp = new Crypt();
                string ret = cp.Encrypt(_pass);
                ReportETLConfigure.Log.Logger.Instance.Debug("Pass get");
                return ret;
            }
            set
            {
                Crypt cp = new Crypt();
                _pass = cp.Decrypt(value);
                ReportETLConfigure.Log.Logger.Instance.Debug("Pass set");
            }
        }
        public string PassPlain { get { return _pass; } set { _pass = value; } }
        public int DbConTimeOut { get; set; }
        public int DbConRetryCnt { get; protected set; }
        public int DbConRetryInt { get; protected set; }
        public int DbCmdTimeOut { get; protected set; }
        public bool TrustedCon { get; protected set; }
        public bool Pooling { get; protected set; }
        public int MaxPoolSize { get; protected set; }
        public int MinPoolSize { get; protected set; }
        /// <summary>
        /// Selects which product database name and user the constructor falls back to; empty when
        /// the element is missing.
        /// </summary>
        public string Meta { get; protected set; }

        /// <summary>
        /// Accepts either the ConnectionInfo element itself or a parent that contains it. If xe is
        /// neither, root is null and the first Element lookup throws NullReferenceException.
        /// </summary>
        public ConnectionInfo(XElement xe)
        {
            XElement root = null;
            if (xe.Name.Equals(PConInfo))
            {
                root = xe;
            }
            else
            {
                root = xe.Element(PConInfo);
            }

            // Meta is read first because the Name and User defaults below compare against it.
            XElement wk = root.Element(BomETLConfigure.PMeta);
            if (wk != null)
            {
                Meta = wk.Value;
            }
            else
            {
                Meta = string.Empty;
            }

            wk = root.Element(PServer);
            if (wk != null)
            {
                Server = wk.Value;
            }
            else
            {
                Server = string.Empty;
            }

            // When Name is present, an archive or report Meta overrides its text with the product
            // database name, and any other Meta keeps the text. When Name is absent, archive Meta
            // gives the archive name and every other Meta, including empty, gives the report name.
            wk = root.Element(PName);
            if (wk != null)
            {
                string name = string.Empty;
                if (Meta.Equals(Properties.Settings.Default.PMetaBomArchive))
                {
                    name = Product.GetArchiveDBName();
                }
                else if (Meta.Equals(Properties.Settings.Default.PMetaBomReport))
                {
                    name = Product.GetReportDBName();
                }
                else
                {
                    name = wk.Value;
                }
                Name = name;
            }
            else
            {
                string name = string.Empty;
                if (Meta.Equals(Properties.Settings.Default.PMetaBomArchive))
                {
                    name = Product.GetArchiveDBName();
                }
                else
                {
                    name = Product.GetReportDBName();
                }
                Name = name;
            }

            // An encrypted User element wins and goes through the User setter, which decrypts it;
            // UserPlain is read only when User is absent.
            wk = root.Element(PUser);
            if (wk != null)
            {
                User = wk.Value;
            }
            else
            {
                wk = root.Element(PUserPlain);
                if (wk != null)
                {
                    UserPlain = wk.Value;
                }
                else
                {
                    UserPlain = string.Empty;
                }
                // An empty or missing plain user falls back to the product's archive user when
                // Meta matches the archive setting, and to the report user otherwise.
                if (string.IsNullOrEmpty(UserPlain))
                {
                    string user = string.Empty;
                    if (Meta.Equals(Properties.Settings.Default.PMetaBomArchive))
                    {
                        user = Product.GetArchiveDBUser();
                    }
                    else
                    {
                        user = Product.GetReportDBUser();
                    }
                    UserPlain = user;
                }
            }

            // The password follows the same encrypted-then-plain order as the user but has no
            // product default, so missing both leaves it empty.
            wk = root.Element(PPass);
            if (wk != null)
            {
                Pass = wk.Value;
            }
            else
            {
                wk = root.Element(PPassPlain);
                if (wk != null)
                {
                    PassPlain = wk.Value;
                }
                else
                {
                    PassPlain = string.Empty;
                }
            }

            // Numeric settings default when absent: connection timeout 10, retry count 3, retry
            // interval 3, command timeout 10000. When present but not an int, for example "ten",
            // each throws FormatException carrying the element name.
            wk = root.Element(PDbConTimeOut);
            if (wk != null)
            {
                int tmp = 0;
                if (int.TryParse(wk.Value, out tmp))
                {
                    DbConTimeOut = tmp;
                }
                else
                {
                    throw new FormatException(PDbConTimeOut.ToString());
                }
            }
            else
            {
                DbConTimeOut = 10;
            }

            wk = root.Element(PDbConRetryCnt);
            if (wk != null)
            {
                int tmp = 0;
                if (int.TryParse(wk.Value, out tmp))
                {
                    DbConRetryCnt = tmp;
                }
                else
                {
                    throw new FormatException(PDbConRetryCnt.ToString());
                }
            }
            else
            {
                DbConRetryCnt = 3;
            }

            wk = root.Element(PDbConRetryInt);
            if (wk != null)
            {
                int tmp = 0;
                if (int.TryParse(wk.Value, out tmp))
                {
                    DbConRetryInt = tmp;
                }
                else
                {
                    throw new FormatException(PDbConRetryInt.ToString());
                }
            }
            else
            {
                DbConRetryInt = 3;
            }

            wk = root.Element(PDbCmdTimeOut);
            if (wk != null)
            {
                int tmp = 0;
                if (int.TryParse(wk.Value, out tmp))
                {
                    DbCmdTimeOut = tmp;
                }
                else
                {
                    throw new FormatException(PDbCmdTimeOut.ToString());
                }
            }
            else
            {
                DbCmdTimeOut = 10000;
            }

            // bool.TryParse accepts only true or false text in any letter case; anything else
            // throws.
            wk = root.Element(PTrustedCon);
            if (wk != null)
            {
                bool tmp = false;
                if (bool.TryParse(wk.Value, out tmp))
                {
                    TrustedCon = tmp;
                }
                else
                {
                    throw new FormatException(PTrustedCon.ToString());
                }
            }
            else
            {
                TrustedCon = false;
            }
        }

        /// <summary>
        /// Returns this same instance, not a copy, so changes made through the result affect this
        /// object.
        /// </summary>
        public ConnectionInfo ConnectInfo()
        {
            return this;
        }

        /// <summary>
        /// Two infos are equal when their Server strings match, regardless of name, user or other
        /// settings. The constructor sets Server to at least an empty string.
        /// </summary>
        public override bool Equals(object obj)
        {
            ConnectionInfo other = obj as ConnectionInfo;
            if (other == null)
            {
                return false;
            }
            if (!this.Server.Equals(other.Server))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Hashes Server alone so it agrees with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Server.GetHashCode();
        }
        /// <summary>
        /// User and Pass here are the values returned through the encrypting getters, not the plain
        /// fields.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[S:{0}] [U:{1}] [P:{2}] ", this.Server, this.User, this.Pass);
        }
        /// <summary>
        /// Virtual so subclasses can replace the element layout; the base version delegates to the
        /// static overload.
        /// </summary>
        public virtual XElement Serialize()
        {
            return Serialize(this);
        }
        /// <summary>
        /// Writes User and Pass in their encrypted form, not the Plain variants, so reading the
        /// result back routes both through the decrypting setters.
        /// </summary>
        public static XElement Serialize(ConnectionInfo ci)
        {
            XElement root = new XElement(PConInfo);
            root.Add(new XElement(BomETLConfigure.PMeta, ci.Meta));
            root.Add(new XElement(PServer, ci.Server));
            root.Add(new XElement(PName, ci.Name));
            root.Add(new XElement(PUser, ci.User));
            root.Add(new XElement(PPass, ci.Pass));
            root.Add(new XElement(PDbConTimeOut, ci.DbConTimeOut));
            root.Add(new XElement(PDbConRetryCnt, ci.DbConRetryCnt));
            root.Add(new XElement(PDbConRetryInt, ci.DbConRetryInt));
            root.Add(new XElement(PDbCmdTimeOut, ci.DbCmdTimeOut));
            root.Add(new XElement(PTrustedCon, ci.TrustedCon));
            root.Add(new XElement(PPooling, ci.Pooling));
            root.Add(new XElement(PPoolMaxSize, ci.MaxPoolSize));
            root.Add(new XElement(PPoolMinSize, ci.MinPoolSize));

            return root;
        }
    }
    /// <summary>
    /// Its XML form is a parent element holding the ConnectionInfo element plus DesignDataSource
    /// and AuthWindows siblings.
    /// </summary>
    public class DbConnectInfo : ConnectionInfo
    {
        protected readonly XName PDDataSource = BomETLConfigure.ns + "DesignDataSource";
        protected readonly XName PAuthWindows = BomETLConfigure.ns + "AuthWindows";

        public bool IsEnable { get; set; }      //接続先有効/無効
        public bool IsSavePlain { get; set; }   //接続情報平文保存:true
        public bool AuthWindows { get; set; }   //Windows認証
        public string DesignDataSource { get; set; }    //接続先名


        /// <summary>
        /// Builds a ConnectionInfo element from plain values and hands it to the base constructor.
        /// Credentials therefore take the UserPlain/PassPlain path, and with no numeric elements
        /// present those settings get their defaults. An empty userPlain is replaced by the product
        /// user for meta, and IsSavePlain stays false.
        /// </summary>
        public DbConnectInfo
        (
            string meta,
            string server,
            string name,
            string userPlain,
            string passPlain,
            string dataSource,
            bool isEnable,
            bool isAuthWindows
        ) : base
        (
            new XElement
            (
                PConInfo,
                new XElement(BomETLConfigure.PMeta, meta),
                new XElement(PServer, server),
                new XElement(PName, name),
                new XElement(PUserPlain, userPlain),
                new XElement(PPassPlain, passPlain)
            )
        )
        {
            this.DesignDataSource = dataSource;
            this.IsEnable = isEnable;
            this.AuthWindows = isAuthWindows;
        }
        public DbConnectInfo(Extraction et) : this(et.Conf)
        {
        }
        public DbConnectInfo(Loading ld) : this(ld.Conf)
        {
        }
        /// <summary>
        /// Expects xe to be the parent element; IsEnable is always true on this path.
        /// </summary>
        public DbConnectInfo(XElement xe) : base(xe)
        {
            this.IsEnable = true;
            // IsSavePlain is true only when the nested ConnectionInfo held a UserPlain element, so
            // an entry read in plain form is written back in plain form. A PassPlain element alone
            // does not count.
            XElement wk = xe.Elements(ConnectionInfo.PConInfo).Elements(ConnectionInfo.PUserPlain).FirstOrDefault();
            if (wk != null)
            {
                this.IsSavePlain = true;
            }
            else
            {
                this.IsSavePlain = false;
            }
            wk = xe.Elements(PDDataSource).FirstOrDefault();
            if (wk != null)
            {
                this.DesignDataSource = wk.Value;
            }
            // bool.Parse throws FormatException on text other than true or false. When the element
            // is missing, AuthWindows stays false, and a missing DesignDataSource stays null.
            wk = xe.Elements(PAuthWindows).FirstOrDefault();
            if (wk != null)
            {
                this.AuthWindows = bool.Parse(wk.Value);
            }
        }

        /// <summary>
        /// With every string empty, the base fills the user from the product default chosen by
        /// meta. Name becomes the product name for archive or report meta and stays empty for any
        /// other meta. The entry starts disabled.
        /// </summary>
        public DbConnectInfo(string meta) : this(meta, "", "", "", "", "", false, false)
        {
        }

        /// <summary>
        /// Appends the ConnectionInfo element and the two sibling elements to root, mirroring what
        /// the XElement constructor reads. It always returns true and never replaces the root
        /// reference.
        /// </summary>
        public bool Serialize(ref XElement root)
        {
            bool ret = true;
            XElement wk = base.Serialize();

            // In plain mode the encrypted User and Pass elements are swapped for UserPlain and
            // PassPlain, which are added at the end of the element rather than in their old
            // position.
            if (this.IsSavePlain)
            {
                wk.Elements(ConnectionInfo.PUser).Remove();
                wk.Add(new XElement(ConnectionInfo.PUserPlain, this.UserPlain));
                wk.Elements(ConnectionInfo.PPass).Remove();
                wk.Add(new XElement(ConnectionInfo.PPassPlain, this.PassPlain));
            }

            root.Add(wk);
            root.Add(new XElement(PDDataSource, this.DesignDataSource));
            root.Add(new XElement(PAuthWindows, this.AuthWindows.ToString()));

            return ret;
        }
    }
}
