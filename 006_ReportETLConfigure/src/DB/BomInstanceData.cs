/*
 * Holds one device instance record: its identifiers, type, names and the Int64 term range over
 * which it was valid. Four constructors fill it: copy, full, full with a term range, and id only.
 * Only the term range stays writable afterward. Equality uses InstanceId, InstanceName,
 * HostUniqueName and ProduceCode, so records that differ only in type, host name, alias or term
 * range compare equal.
 */
using System;

namespace ReportETLConfigure.DB
{
    public class BomInstanceDATA
    {
        //-------------------------------------------
        // Property
        //-------------------------------------------
        #region PropertyData

        /// <summary>
        /// インスタンスが有効だった期間の最小期間
        /// </summary>
        public Int64 TermIdBegin
        {
            get;
            set;
        }

        /// <summary>
        /// インスタンスが有効だった期間の最大期間
        /// </summary>
        public Int64 TermIdEnd
        {
            get;
            set;
        }

        /// <summary>
        /// BirdおよびSpiderで取得した機器を一意に同定するためのインスタンスID
        /// 運用括りを考慮して、当該情報による区別が望ましい
        /// </summary>
        public int InstanceId
        {
            get;
            private set;
        }

        /// <summary>
        /// 製品コード
        /// </summary>
        public int ProduceCode
        {
            get;
            private set;
        }

        /// <summary>
        /// STORAGE：储存
        /// SWITCH：交換機
        /// HUB：HUB
        /// ROUTER：ルータ
        /// SERVER：Server
        /// </summary>
        public string InstanceType
        {
            get;
            private set;
        }

        /// <summary>
        /// IPv4アドレスやSerialNoを想定
        /// </summary>
        public string InstanceName
        {
            get;
            private set;
        }

        /// <summary>
        /// ベアラー等が返すITAの機器名
        /// </summary>
        public string HostName
        {
            get;
            private set;
        }

        /// <summary>
        /// ベアラー等が返すITAの機器名をUnique化したものが入る
        /// </summary>
        public string HostUniqueName
        {
            get;
            private set;
        }

        /// <summary>
        /// BOM3.0で追加されるエイリアス名。実装後はこちらのエイリアスで集計が必要
        /// </summary>
        public string AliasHostName
        {
            get;
            private set;
        }
        #endregion

        /// <summary>
        /// Copies all nine properties from copyBase one by one. A null copyBase throws
        /// NullReferenceException on the first read.
        /// </summary>
        public BomInstanceDATA(BomInstanceDATA copyBase)
        {
            InstanceId = copyBase.InstanceId;
            ProduceCode = copyBase.ProduceCode;
            InstanceType = copyBase.InstanceType;
            InstanceName = copyBase.InstanceName;
            HostName = copyBase.HostName;
            HostUniqueName = copyBase.HostUniqueName;
            AliasHostName = copyBase.AliasHostName;
            TermIdBegin = copyBase.TermIdBegin;
            TermIdEnd = copyBase.TermIdEnd;
        }

        /// <summary>
        /// Both term bounds stay at Int32.MinValue, widened to Int64. Callers that know the range
        /// use the nine-argument overload or set TermIdBegin and TermIdEnd afterward.
        /// </summary>
        public BomInstanceDATA(int id,int product,string insType,string name, string host, string hostUniqueName, string hostAlias)
        {
            InstanceId = id;
            ProduceCode = product;
            InstanceType = insType;
            InstanceName = name;
            HostName = host;
            HostUniqueName = hostUniqueName;
            AliasHostName = hostAlias;
            TermIdBegin = Int32.MinValue;
            TermIdEnd = Int32.MinValue;
        }

        /// <summary>
        /// Runs the seven-argument constructor first, then replaces its Int32.MinValue term
        /// defaults with the given bounds.
        /// </summary>
        public BomInstanceDATA(int id, int product, string insType, string name, string host, string hostUniqueName, string hostAlias,Int64 tid_begin,Int64 tid_end)
            :this(id, product, insType, name, host, hostUniqueName, hostAlias)
        {
            TermIdBegin = tid_begin;
            TermIdEnd = tid_end;
        }

        /// <summary>
        /// Sets ProduceCode to Int32.MinValue and every string to string.Empty. Equals and
        /// GetHashCode can then call methods on the strings without hitting null.
        /// </summary>
        public BomInstanceDATA(int id) 
            : this(id, Int32.MinValue, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty)
        {
            TermIdBegin = Int32.MinValue;
            TermIdEnd = Int32.MinValue;
        }

        public override bool Equals(object obj)
        {
            BomInstanceDATA insData = obj as BomInstanceDATA;
            if (insData == null)
            {
                return false;
            }
            if (!this.InstanceId.Equals(insData.InstanceId))
            {
                return false;
            }
            // On this instance, InstanceName and HostUniqueName must not be null, because Equals
            // is called on them directly. A null on the other object just compares unequal.
            if(!this.InstanceName.Equals(insData.InstanceName))
            {
                return false;
            }
            if(!this.HostUniqueName.Equals(insData.HostUniqueName))
            {
                return false;
            }
            if (!this.ProduceCode.Equals(insData.ProduceCode))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // XORs only InstanceId and the two name hashes. These are a subset of the fields
            // Equals compares, so equal records always hash alike. ProduceCode takes no part in
            // the hash.
            return this.InstanceId ^ this.InstanceName.GetHashCode() ^ this.HostUniqueName.GetHashCode();
        }
    }
}
