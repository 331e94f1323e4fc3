/*
 * Holds one network interface row and derives a numeric Speed from two speed strings when it is
 * constructed. Equality and hashing use the setup id, description, address, subnet and derived
 * Speed. They ignore the two raw speed strings and the error code.
 */
using System;

namespace ReportETLConfigure.DB
{
    public class NetworkInterfaceDATA
    {
        public int instance_setup_id
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public string IPAddress
        {
            get;
            set;
        }

        public string IPSubnet
        {
            get;
            set;
        }

        public string SpeedNetworkAdapter
        {
            get;
            set;
        }

        public string SpeedLinkSpeed
        {
            get;
            set;
        }

        public string ConfigManagerErrorCode
        {
            get;
            set;
        }

        public Int64 Speed
        {
            get;
            set;
        }

        public NetworkInterfaceDATA(int iid, string desc, string addr, string subnet, string speedNetworkAdapter, string speedLinkSpeed, string cmErrCode)
        {
            this.instance_setup_id = iid;
            this.Description = desc;
            this.IPAddress = addr;
            this.IPSubnet = subnet;
            this.SpeedNetworkAdapter = speedNetworkAdapter;
            this.SpeedLinkSpeed = speedLinkSpeed;
            this.ConfigManagerErrorCode = cmErrCode;

            // Every TryParse call overwrites tmp, so its starting value never reaches Speed.
            Int64 tmp = Int64.MinValue;

            if (Int64.TryParse(this.SpeedNetworkAdapter, out tmp))
            {
                this.Speed = tmp;
            }

            //NetworkAdapterが取得できない場合は、査定値を利用する
            if ((this.Speed <= 0 || this.Speed > 1000000000000000))
            {
                Int64.TryParse(this.SpeedLinkSpeed, out tmp);
                this.Speed = tmp;
            }
        }

        public override string ToString()
        {
            return string.Format("[iid:{0}] [name:{1}] [speed:{2}]", this.instance_setup_id, this.Description, this.Speed);
        }

        public override bool Equals(object obj)
        {
            NetworkInterfaceDATA data = obj as NetworkInterfaceDATA;
            if (data == null)
            {
                return false;
            }
            if (!data.instance_setup_id.Equals(this.instance_setup_id))
            {
                return false;
            }
            // Description, IPAddress and IPSubnet must be non-null. Equals calls methods on the
            // other object's values, and GetHashCode on this object's.
            if (!data.Description.Equals(this.Description))
            {
                return false;
            }
            if (!data.IPAddress.Equals(this.IPAddress))
            {
                return false;
            }
            if (!data.IPSubnet.Equals(this.IPSubnet))
            {
                return false;
            }
            if (!data.Speed.Equals(this.Speed))
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return this.instance_setup_id.GetHashCode() ^
                this.Description.GetHashCode() ^
                this.IPAddress.GetHashCode() ^
                this.IPSubnet.GetHashCode() ^
                this.Speed.GetHashCode() ;
        }
    }
}
