/*
 * Holds the load-target section of the configuration: connection info inherited from
 * ConnectionInfo plus a SaveUnit month count. The constructor reads an existing Loading element
 * and keeps it in Conf. Serialize builds a new element from the current values rather than editing
 * Conf.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using ReportETLConfigure.LIB;
using System.Data.SqlClient;

namespace ReportETLConfigure.ETL
{
    /// <summary>
    /// load to bom report server config
    /// <Loading>
    ///     <conInfo>
    ///         <svr>
    ///         <db>
    ///         <user>
    ///         <pass>
    ///         <tout>
    ///         <last>
    ///     </conInfo>
    ///     <SaveUnit>{1 | 3 | 6 | 12(default)}</SaveUnit> # month count
    /// </Loading>
    /// </summary>
    public class Loading :  ConnectionInfo
    {
        #region fields,propeties
        private static readonly string saveUnit = "SaveUnit";
        private static readonly XName PSaveUnit = BomETLConfigure.ns + saveUnit;
        public int SaveUnit { get; set; }
        public XElement Conf { get; private set; }
        #endregion fields,propeties

        public Loading(XElement xe)
            :base(xe)
        {
            // Any other element name throws InvalidProgramException; by this point the base
            // constructor has already run on the element.
            if (xe.Name.Equals(BomETLConfigure.PLoading))
            {   Conf = xe;//save
            }
            else { throw new System.InvalidProgramException(); }

            // find max period
            XElement find = xe.Elements().Where(r => r.Name.Equals(PSaveUnit)).FirstOrDefault();
            // A missing SaveUnit element gives 12. When the element exists but ToInt reports
            // failure, SaveUnit keeps its default of 0.
            if (find != null)
            {
                int val = 0;
                if (find.Value.ToInt(out val))
                {
                    SaveUnit = val;
                }
            }
            else { SaveUnit = 12; }
        }
        /// <summary>
        /// Builds a minimal Loading element whose connection info holds only the meta value from
        /// application settings, then parses it like any other, so SaveUnit comes out as 12.
        /// </summary>
        public Loading()
            : this(new XElement(BomETLConfigure.PLoading,
                            new XElement(ConnectionInfo.PConInfo,
                                new XElement(BomETLConfigure.PMeta, global::ReportETLConfigure.Properties.Settings.Default.PMetaBomReport)
                            )
                        )
            )
        {   XElement load = new XElement(BomETLConfigure.PExtraction);
        }

        #region method

        public override XElement Serialize()
        {
            XElement loading = new XElement(BomETLConfigure.PLoading);

            // connInfo
            loading.Add(base.Serialize());
            // SaveUnit
            loading.Add(new XElement(PSaveUnit, SaveUnit));
            return loading;
        }
        /// <summary>
        /// Same layout as Serialize, except that conInfo writes the connection part into the
        /// element in place of this object's base data.
        /// </summary>
        public XElement Serialize(DbConnectInfo conInfo)
        {
            XElement loading = new XElement(BomETLConfigure.PLoading);
            conInfo.Serialize(ref loading);

            // SaveUnit
            loading.Add(new XElement(PSaveUnit, SaveUnit));
            return loading;
        }
        #endregion method
    }
}
