/*
 * Holds one inventory property row: an instance id, an archive time, two more integer values, and
 * four strings for namespace, class, property and value. The four string setters turn null or
 * empty input into string.Empty, so their backing fields are never null after construction. Equals
 * and GetHashCode can therefore call methods on them directly. Equality and hashing cover all
 * eight values.
 */
using System;
using ReportETLConfigure.ETL;

namespace ReportETLConfigure.DB
{
    public class InventoryDATA
    {
        /// <summary>
        /// Backing fields for the four normalized strings. Write them only through their properties
        /// to keep the non-null rule.
        /// </summary>
        private string _ns;
        private string _cn;
        private string _pn;
        private string _val;

        public int InstanceId
        {
            get;
            set;
        }

        public DateTime ArchiveTime
        {
            get;
            set;
        }

        public int SysinfoId
        {
            get;
            set;
        }

        public int SetNum
        {
            get;
            set;
        }


        public string NameSpace
        {
            get
            {
                return _ns;
            }
            set
            {
                // Null and empty both store string.Empty, so a row built with null and one built
                // with "" compare equal. The same holds for the other three string properties.
                if (string.IsNullOrEmpty(value))
                {
                    _ns = string.Empty;
                }
                else
                {
                    _ns = value;
                }
            }
        }

        public string ClassName
        {
            get
            {
                return _cn;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _cn = string.Empty;
                }
                else
                {
                    _cn = value;
                }
            }
        }

        public string PropertyName
        {
            get
            {
                return _pn;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _pn = string.Empty;
                }
                else
                {
                    _pn = value;
                }
            }
        }

        public string Value
        {
            get
            {
                return _val;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _val = string.Empty;
                }
                else
                {
                    _val = value;
                }
            }
        }

        /// <summary>
        /// Fills the three integers with Int32.MinValue, ArchiveTime with DateTime.MinValue, and
        /// the four strings with string.Empty.
        /// </summary>
        public InventoryDATA()
        {
            this.InstanceId = Int32.MinValue;
            this.ArchiveTime = DateTime.MinValue;
            this.SysinfoId = Int32.MinValue;
            this.SetNum = Int32.MinValue;
            this.NameSpace = string.Empty;
            this.ClassName = string.Empty;
            this.PropertyName = string.Empty;
            this.Value = string.Empty;
        }

        /// <summary>
        /// Assigns through the properties, so any null string passed here is stored as
        /// string.Empty.
        /// </summary>
        public InventoryDATA(int iid, DateTime at, int sid, int sn, 
            string ns, string cn, string pn, string val)
        {
            this.InstanceId = iid;
            this.ArchiveTime = at;
            this.SysinfoId = sid;
            this.SetNum = sn;
            this.NameSpace = ns;
            this.ClassName = cn;
            this.PropertyName = pn;
            this.Value = val;
        }

        /// <summary>
        /// Compares field by field and stops at the first difference. String.Equals on two strings
        /// is an ordinal, case-sensitive comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            InventoryDATA data = obj as InventoryDATA;
            if (data == null)
            {
                return false;
            }
            if (!this.InstanceId.Equals(data.InstanceId))
            {
                return false;
            }
            if (!this.ArchiveTime.Equals(data.ArchiveTime))
            {
                return false;
            }
            if (!this.SysinfoId.Equals(data.SysinfoId))
            {
                return false;
            }
            if (!this.SetNum.Equals(data.SetNum))
            {
                return false;
            }
            if (!this.NameSpace.Equals(data.NameSpace))
            {
                return false;
            }
            if (!this.ClassName.Equals(data.ClassName))
            {
                return false;
            }
            if (!this.PropertyName.Equals(data.PropertyName))
            {
                return false;
            }
            if (!this.Value.Equals(data.Value))
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            // XOR of all eight field hashes. It agrees with Equals because both use exactly the
            // same fields.
            return this.InstanceId.GetHashCode() ^ 
                this.ArchiveTime.GetHashCode() ^ 
                this.SysinfoId.GetHashCode() ^
                this.SetNum.GetHashCode() ^
                this.NameSpace.GetHashCode() ^
                this.ClassName.GetHashCode() ^
                this.PropertyName.GetHashCode() ^
                this.Value.GetHashCode() ;
        }
    }
}
