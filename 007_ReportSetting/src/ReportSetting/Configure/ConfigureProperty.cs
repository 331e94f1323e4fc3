/*
 * Builds the wizard's extraction, transformation and loading settings when constructed. It calls
 * Load, then takes each section from the base when its TryGet call finds it, and creates a default
 * otherwise. ADB is built from Et and RDB from Ld, and Et.SetParam receives Trs once both exist,
 * so these steps must stay in this order.
 */
using System.Collections.Generic;

using ReportETLConfigure;
using ReportETLConfigure.ETL;

namespace ReportSetting.Configure
{
    /// <summary>
    /// データベース外部ファイル設定クラス
    /// </summary>
    public class ConfigureProperty : BomETLConfigure
    {
        /// <summary>
        /// 抽出設定
        /// </summary>
        public Extraction Et { get; set; }

        /// <summary>
        /// Built from Et in the constructor, after Et has been resolved.
        /// </summary>
        public DbConnectInfo ADB { get; set; }

        /// <summary>
        /// ロード設定
        /// </summary>
        public Loading Ld { get; set; }
        /// <summary>
        /// Built from Ld in the constructor.
        /// </summary>
        public DbConnectInfo RDB { get; set; }

        /// <summary>
        /// 変換設定
        /// </summary>
        public Transformation Trs { get; set; }

        /// <summary>
        /// 有効なライセンス情報を取得する
        /// </summary>
        public LicenseInfo EnableLicenceInfo
        {
            get
            {
                return base.GetActiveLicense();
            }
        }

        #region Constructor

        public ConfigureProperty()
        {
            try
            {
                // A KeyNotFoundException leaves the settings unloaded, and the TryGet calls below
                // then fall back to new default sections.
                Load();
            }
            catch (KeyNotFoundException)
            {
                //初めて設定を行う際にここが呼ばれる。
                //ExFileSetting等が格納されているconfigファイルがない為
            }

            //--
            //抽出タブの初期値
            Extraction et;
            if (TryGetExtraction(out et))
            {
                Et = et;
            }
            else
            {
                Et = new Extraction();
            }
            //初期値
            ADB = new DbConnectInfo(Et);
            Transformation trs;
            if (TryGetTransformation(out trs))
            {
                Trs = trs;
            }
            else
            {
                Trs = new Transformation();
            }
            Et.SetParam(Trs);


            //--
            //ロードタブの初期値
            Loading ld;
            if (TryGetLoading(out ld))
            {
                Ld = ld;
            }
            else
            {
                Ld = new Loading();
            }
            RDB = new DbConnectInfo(Ld);
        }
        #endregion
    }
}
