/*
 * Runs the setup wizard as a linked chain of nodes, each wrapping one modal dialog. MainUI.Execute
 * walks the chain. For each node it pushes the shared ConfigureProperty, the window position and
 * the archive DB open state, and injects the connection delegates that the node's Try flags ask
 * for. It then shows the dialog and moves to whatever Run returns, until it reaches a TerminateUI.
 * Yes advances after Validation copies form values into the configuration, No goes back through
 * DecisionBack, and Cancel ends the wizard. The last node's Validation saves the configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using System.Diagnostics;
using System.Reflection;

using ReportSetting.UI;
using ReportSetting.Configure;
using ReportETLConfigure;
using ReportETLConfigure.Log;
using ReportETLConfigure.ETL;
using Wizard.Connection;


namespace ReportSetting.WizardSequence
{
    /// <summary>
    /// Static checks for license and DB input, plus the cancel confirmation; each check returns
    /// false and sets errMsg to a resource message, leaving errMsg untouched on success.
    /// </summary>
    public static class WizardSeqAction
    {
        /// <summary>
        /// Rejects disabled keys first, then keys that are not report licenses. A key not yet in
        /// lis is accepted if it is a regular key, or an evaluation key while lis holds no
        /// evaluation key. Example: adding a second evaluation key fails with
        /// MsgErrLicenseKeyUsedEvaluation. Membership uses lis.Contains, so it relies on
        /// LicenseInfo's equality.
        /// </summary>
        public static bool IsEnableLicense(
            List<LicenseInfo> lis,
            LicenseInfo li,
            ref String errMsg)
        {
            bool ret = false;
            if (li.Enable)
            {
                if (li.IsReportLicense)
                {
                    if (!lis.Contains(li))
                    {
                        if (li.IsEvaluationVersion())
                        {
                            if (lis.Where(r => r.IsEvaluationVersion()).Count().Equals(0))
                            {
                                ret = true;
                            }
                            else
                            {
                                errMsg = Properties.Resources.MsgErrLicenseKeyUsedEvaluation;
                            }
                        }
                        else
                        {
                            ret = true;
                        }
                    }
                    else
                    {
                        // Looks up the stored entry by key string; First throws
                        // InvalidOperationException if no entry has that key.
                        LicenseInfo tmp = lis.Where(r => r.LicenseKey.Equals(li.LicenseKey)).First();
                        // An already-registered key is accepted again only while its stored
                        // expiration is still in the future.
                        if (DateTime.Now < tmp.GetExpirationDate())
                        {
                            ret = true;
                        }
                        else
                        {
                            errMsg = Properties.Resources.MsgErrLicenseKeyUsed;
                        }
                    }
                }
                else
                {
                    errMsg = Properties.Resources.MsgErrLicenseKeyNotReport;
                }
            }
            else
            {
                errMsg = Properties.Resources.MsgErrLicenseKeyInvalid;
            }
            return ret;
        }

        /// <summary>
        /// Checks Server, then Name, then UserPlain, in that order; the first null or empty one
        /// decides the error message, so only one message is reported at a time.
        /// </summary>
        public static bool IsEnableDbInfo(
            ConnectionInfo info,
            ref String errMsg)
        {
            bool ret = false;
            if (!String.IsNullOrEmpty(info.Server))
            {
                if (!String.IsNullOrEmpty(info.Name))
                {
                    if (!String.IsNullOrEmpty(info.UserPlain))
                    {
                        ret = true;
                    }
                    else
                    {
                        errMsg = Properties.Resources.MsgErrDBUserEmpty;
                    }
                }
                else
                {
                    errMsg = Properties.Resources.MsgErrDBNameEmpty;
                }
            }
            else
            {
                errMsg = Properties.Resources.MsgErrDBServerNameEmpty;
            }
            return ret;
        }

        /// <summary>
        /// Returns Cancel only when the user confirms with OK; any other answer returns
        /// DialogResult.None, the value that leaves a modal form open.
        /// </summary>
        public static DialogResult CancelButtonClick(
            IWin32Window owner)
        {
            DialogResult retVal = DialogResult.Cancel;
            if (MessageBox.Show(
                owner,
                Properties.Resources.MsgWarnCancel,
                Properties.Resources.Type_Warning,
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.Warning) != DialogResult.OK)
            {
                retVal = DialogResult.None;
            }
            return retVal;
        }
    }


    /// <summary>
    /// Base node of the wizard chain. It holds the Prev/Next links and the Try flags that MainUI
    /// reads to decide which delegates to inject. Its virtual hooks either throw or do nothing
    /// until a subclass overrides them.
    /// </summary>
    public class Sequence
    {
        protected string ModuleVersion
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                if (Prop == null)
                {
                    throw new InvalidOperationException(
                        "Must Call SetProperty Before");
                }
                sb.Append("Version ");
                string Version = FileVersionInfo.GetVersionInfo(
                    Assembly.GetExecutingAssembly().Location).FileVersion;
                Version = Version.Substring(0, Version.LastIndexOf('.'));
                sb.Append(Version);
                sb.Append(" ");
                if (Prop.EnableLicenceInfo != null)
                {
                    if (!Prop.EnableLicenceInfo.IsEvaluationVersion())
                    {
                        sb.Append(Properties.Resources.PRODUCT_REGULAR);
                    }
                    else
                    {
                        sb.Append(Properties.Resources.PRODUCT_EVALUATION);
                    }
                }
                else
                {
                    if (Prop.Licenses.Count.Equals(0))
                    {
                        sb.Append(Properties.Resources.PRODUCT_UNREGISTERED);
                    }
                    else
                    {
                        sb.Append(Properties.Resources.PRODUCT_EVALUATION);
                    }
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// For an active evaluation license, returns the expiration label plus the date while that
        /// date is today or later. The comparison is against DateTime.Now.Date, so a date of today
        /// still shows, and a past date shows the expired label. An active regular license, or no
        /// licenses at all, gives an empty string. Licenses with none active give the expired
        /// label.
        /// </summary>
        protected string ExpireDate
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                if (Prop == null)
                {
                    throw new InvalidOperationException(
                        "Must Call SetProperty Before");
                }

                if (Prop.EnableLicenceInfo != null)
                {
                    if (Prop.EnableLicenceInfo.IsEvaluationVersion())
                    {
                        DateTime Date = Prop.EnableLicenceInfo.GetExpirationDate();
                        if (Date >= DateTime.Now.Date)
                        {
                            sb.Append(Properties.Resources.STRING_EXPIRATIONDATE);
                            sb.Append(Date.ToString("yyyy/MM/dd"));
                        }
                        else
                        {
                            sb.Append(Properties.Resources.STRING_EXPIRATIONDATE_EXPIRED);
                        }
                    }
                }
                else
                {
                    if (!Prop.Licenses.Count.Equals(0))
                    {
                        sb.Append(
                            Properties.Resources.STRING_EXPIRATIONDATE_EXPIRED);
                    }
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Shared configuration; MainUI passes it into each node and copies it back after each Run.
        /// </summary>
        public ConfigureProperty Prop { get; protected set; }
        /// <summary>
        /// Set to true in the constructors of the nodes that need them; MainUI checks these flags
        /// on every pass to decide which delegates to hand over.
        /// </summary>
        public bool TryCon { get; protected set; }
        public bool TryGetMonItem { get; protected set; }
        public bool TryDiscon { get; protected set; }
        public bool TryRDBCon { get; protected set; }
        public bool TryRDBDisCon { get; protected set; }  
        public Sequence Prev { get; set; }
        public Sequence Next { get; set; }

        /// <summary>
        /// False only for the first node, which makes the base DecisionBack throw.
        /// </summary>
        public bool CanReturn { get { return this.Prev != null; } }

        /// <summary>
        /// Records whether the archive DB connection was open when this node was prepared.
        /// </summary>
        protected bool IsDbCon { get; set; }

        public Sequence(
            Sequence prev = null,
            Sequence next = null)
        {
            this.Prev = prev;
            this.Next = next;
            this.TryCon = false;
            this.TryGetMonItem = false;
            this.TryDiscon = false;
            this.TryRDBCon = false;
            this.TryRDBDisCon = false;
        }

        public virtual void SetProperty(ConfigureProperty prop)
        {
            this.Prop = prop;
        }

        /// <summary>
        /// MainUI overrides this to run the whole wizard; the base throws.
        /// </summary>
        public virtual int Execute()
        {
            Logger.Instance.Trace("");
            throw new InvalidOperationException("Use Override");
        }

        public virtual bool Validation()
        {
            return true;
        }

        /// <summary>
        /// Returns Prev; the placeholder node is always replaced or discarded, and a node without
        /// Prev throws instead of going back.
        /// </summary>
        public virtual Sequence DecisionBack()
        {
            Sequence Node = new Sequence(null, null);
            if (this.CanReturn)
            {
                Node = this.Prev;
            }
            else
            {
                Logger.Instance.Trace("");
                throw new InvalidOperationException(this.ToString());
            }
            return Node;
        }

        /// <summary>
        /// These hooks throw unless overridden, so every node that sets a Try flag must override
        /// the matching hook; MainUI calls a hook only when its flag is set.
        /// </summary>
        public virtual void SetTryCon(Open method)
        {
            throw new InvalidOperationException("Use Override");
        }

        public virtual void SetTryDisCon(Close method)
        {
            throw new InvalidOperationException("Use Override");
        }

        public virtual void SetMonitorItemList(GetMonitorItemList method)
        {
            throw new InvalidOperationException("Use Override");
        }

        public virtual void SetTryRDBCon(Open method)
        {
            throw new InvalidOperationException("Use Override");
        }

        public virtual void SetTryRDBDisCon(Close method)
        {
            throw new InvalidOperationException("Use Override");
        }
    }


    /// <summary>
    /// A node backed by a Form; Run shows that form modally and turns its DialogResult into the
    /// next node.
    /// </summary>
    public class UISequence : Sequence
    {
        protected Form _fm;

        /// <summary>
        /// Building MainUI builds the whole chain eagerly, since each constructor creates its
        /// successor: Welcome, license check, archive DB, monitor items, report DB, Finished,
        /// Terminate.
        /// </summary>
        public static UISequence CreateMain(
            FormMain fm)
        {
            return new MainUI(fm);
        }


        public Form Fm
        {
            get
            {
                return this._fm;
            }
            protected set
            {
                this._fm = value;
            }
        }


        /// <summary>
        /// Reads and writes the form's position, so Fm must be set; MainUI carries this position
        /// from one dialog to the next.
        /// </summary>
        public Point Location
        {
            get
            {
                return Fm.Location;
            }
            set
            {
                Fm.Location = value;
            }
        }

        /// <summary>
        /// Marks the end of MainUI.Execute's loop.
        /// </summary>
        public bool IsTerminate
        {
            get
            {
                return this is TerminateUI;
            }
        }

        public UISequence(
            Sequence prev = null,
            Sequence next = null) : base(prev, next)
        {
        }


        /// <summary>
        /// Subclass overrides fill their forms from prop first and then call this, which stores
        /// prop, moves the form and records the DB state.
        /// </summary>
        public virtual void SetProperty(
            ConfigureProperty prop,
            Point location,
            bool isDbCon)
        {
            base.SetProperty(prop);
            this.Location = location;
            this.IsDbCon = isDbCon;
        }

        public virtual void SetVersionInfo()
        {
            throw new InvalidOperationException(this.ToString());
        }

        /// <summary>
        /// Runs Validation so values entered on this page are kept when going back; its exceptions
        /// are only logged, and its result is ignored.
        /// </summary>
        public override Sequence DecisionBack()
        {
            try
            {
                this.Validation();
            }
            catch (Exception Ex)
            {
                Logger.Instance.Debug(Ex.Message);
            }
            return base.DecisionBack();
        }

        /// <summary>
        /// Yes requires Validation to return true, otherwise it throws, and MainUI.Execute catches
        /// that and returns -1. Next is cast to UISequence. No uses DecisionBack. Cancel creates a
        /// TerminateUI. Any other result yields null.
        /// </summary>
        public virtual UISequence Run()
        {
            if (this.Fm == null)
            {
                throw new InvalidOperationException(this.ToString());
            }

            UISequence Next = null;
            switch (Fm.ShowDialog())
            {
                case DialogResult.Yes:
                    if (!Validation())
                    {
                        throw new InvalidOperationException(this.ToString());
                    }
                    Next = this.Next as UISequence;
                    break;
                case DialogResult.No:
                    Next = this.DecisionBack() as UISequence;
                    break;
                case DialogResult.Cancel:
                    Next = new TerminateUI();
                    break;
                default:
                    break;
            }
            return Next;
        }
    }


    /// <summary>
    /// Has no form; its only role is to end the loop.
    /// </summary>
    public class TerminateUI :
        UISequence
    {
        public TerminateUI() : base(null, null)
        {
            Logger.Instance.Debug("");
        }
    }

    /// <summary>
    /// Wraps the main window, owns the archive and report DB connections, and drives the wizard
    /// loop.
    /// </summary>
    public class MainUI : UISequence
    {
        private ArchiveDBConnection adb;
        private ReportDBConnection rdb;

        private FormMain Form
        {
            get
            {
                return Fm as FormMain;
            }
            set
            {
                this.Fm = value;
            }
        }

        /// <summary>
        /// WelcomeUI is created before this object exists, so its Prev is linked back here
        /// afterwards.
        /// </summary>
        public MainUI(FormMain fm = null)
            : base(null, new WelcomeUI(null))
        {
            Logger.Instance.Debug("");
            this.Form = fm;
            this.Next.Prev = this;
            this.adb = new ArchiveDBConnection();
            this.rdb = new ReportDBConnection();
        }

        /// <summary>
        /// Each pass prepares the current node with Prop, the position and adb.IsOpen, and injects
        /// only the delegates its flags request. It then runs the node, takes back Prop and the
        /// node's position, and moves on. Any exception is logged and gives -1. Both connections
        /// are closed in every case.
        /// </summary>
        public override int Execute()
        {
            int ret = 0;
            
            try
            {
                Point p = this.Form.GetInitPosition();
                for (UISequence tmpUi = this; !tmpUi.IsTerminate; )
                {
                    Logger.Instance.Trace("");
                    tmpUi.SetProperty(this.Prop, p, adb.IsOpen);
                    if (tmpUi.TryCon)
                    {
                        tmpUi.SetTryCon(adb.DbConnect);
                    }
                    if (tmpUi.TryDiscon)
                    {
                        tmpUi.SetTryDisCon(adb.DbDisconnect);
                    }
                    if (tmpUi.TryGetMonItem)
                    {
                        tmpUi.SetMonitorItemList(adb.DbGetMonitorItemList);
                    }
                    if (tmpUi.TryRDBCon)
                    {
                        tmpUi.SetTryRDBCon(rdb.DbTryConnect);
                    }

                    UISequence nextUi = tmpUi.Run();
                    this.Prop = tmpUi.Prop;
                    p = tmpUi.Location;
                    tmpUi = nextUi;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Exception(e.Message);
                ret = -1;
            }
            finally
            {
                adb.DbDisconnect();
                rdb.DbDisconnect();
            }
            return ret;
        }

        /// <summary>
        /// Shows no dialog and hands control to the welcome page; it is also reached when going
        /// back from that page, so the welcome page simply reappears.
        /// </summary>
        public override UISequence Run()
        {
            Logger.Instance.Trace("");
            return this.Next as UISequence;
        }
    }


    /// <summary>
    /// First visible page; its Next defaults to the license step.
    /// </summary>
    public class WelcomeUI : UISequence
    {
        private FormWelcome Form
        {
            get
            {
                return Fm as FormWelcome;
            }
            set
            {
                this.Fm = value;
            }
        }

        public WelcomeUI(Sequence prev = null)
            : base(prev, null)
        {
            this.Form = new FormWelcome();
            this.Next = new ChkLicenseUI(this);
        }

        public override void SetVersionInfo()
        {
            this.Form.SetVersionInfoString(
                this.ModuleVersion,
                this.ExpireDate);
        }

        /// <summary>
        /// With an active regular license, Next is replaced by a new archive DB step whose Prev is
        /// this page, so the license step is skipped in both directions.
        /// </summary>
        public override bool Validation()
        {
            if (this.Prop.EnableLicenceInfo != null)
            {
                if (!this.Prop.EnableLicenceInfo.IsEvaluationVersion())
                {
                    this.Next = new SelectArchiveDBUI(this);
                }
            }
            return true;
        }

        public override UISequence Run()
        {
            Logger.Instance.Trace("");
            this.SetVersionInfo();
            return base.Run();
        }
    }


    /// <summary>
    /// License entry page; the form receives the stored license list before the base SetProperty
    /// moves it.
    /// </summary>
    public class ChkLicenseUI : UISequence
    {
        private FormChkLicense Form
        {
            get
            {
                return Fm as FormChkLicense;
            }
            set
            {
                this.Fm = value;
            }
        }

        public ChkLicenseUI(Sequence prev)
            : base(prev, null)
        {
            Logger.Instance.Debug("");
            this.Form = new FormChkLicense();
            this.Next = new SelectArchiveDBUI(this);
        }

        public override void SetVersionInfo()
        {
            this.Form.SetVersionInfoString(
                this.ModuleVersion,
                this.ExpireDate);
        }

        public override void SetProperty(
            ConfigureProperty prop,
            Point location,
            bool isDbCon)
        {
            this.Form.SetProperty(prop.Licenses);
            base.SetProperty(prop, location, isDbCon);
        }

        /// <summary>
        /// Shows the dialog only when there is no active license or it is an evaluation one; with a
        /// regular license it returns Next without showing anything.
        /// </summary>
        public override UISequence Run()
        {
            Logger.Instance.Trace("");
            this.SetVersionInfo();
            UISequence Next = null;
            if (Prop.EnableLicenceInfo == null ||
                Prop.EnableLicenceInfo.IsEvaluationVersion())
            {
                Next = base.Run();
            }
            else
            {
                Next = this.Next as UISequence;
            }
            return Next;
        }

        /// <summary>
        /// Activates the entered key only if it is not already in Prop.Licenses, and always returns
        /// true. Since UISequence.DecisionBack calls this too, a key typed before pressing Back is
        /// also activated.
        /// </summary>
        public override bool Validation()
        {
            String LicenseKey = Form.LicenseKey;
            LicenseInfo tmp = new LicenseInfo(LicenseKey);
            Logger.Instance.Debug(tmp.ToString());

            if (!Prop.Licenses.Contains(tmp))
            {
                Prop.ActivateLicenseKey(LicenseKey);
            }
            return true;
        }
    }


    /// <summary>
    /// Archive DB page; its flags make MainUI pass adb.DbConnect to the form and adb.DbDisconnect
    /// into the stored field.
    /// </summary>
    public class SelectArchiveDBUI : UISequence
    {
        /// <summary>
        /// Disconnect delegate injected by MainUI; invoked at the start of each Run before the
        /// dialog is shown, and skipped while it is still null.
        /// </summary>
        private Close method;

        private FormSelectArchiveDB Form
        {
            get
            {
                return Fm as FormSelectArchiveDB;
            }
            set
            {
                this.Fm = value;
            }
        }

        public SelectArchiveDBUI(Sequence prev)
            : base(prev, null)
        {
            Logger.Instance.Debug("");
            this.Form = new FormSelectArchiveDB();
            this.Next = new SelectMonitorItemsUI(this);
            this.TryCon = true;
            this.TryDiscon = true;
        }

        public override void SetVersionInfo()
        {
            this.Form.SetVersionInfoString(
                this.ModuleVersion,
                this.ExpireDate);
        }

        /// <summary>
        /// Fills the form from the archive DB info, the extraction base date and the term in months
        /// before the base positions it.
        /// </summary>
        public override void SetProperty(
            ConfigureProperty prop,
            Point location,
            bool isDbCon)
        {
            this.Form.DbInfo = prop.ADB;
            this.Form.BaseDate = prop.Et.BaseDate;
            this.Form.CollectUnit = prop.Et.BD.TermOfMonths;
            base.SetProperty(prop, location, isDbCon);
        }

        public override UISequence Run()
        {
            Logger.Instance.Trace("");
            if (method != null)
            {
                this.method();
            }
            this.SetVersionInfo();
            return base.Run();
        }

        /// <summary>
        /// Copies the base date and term, and only Server, PassPlain and IsSavePlain from the
        /// form's DbInfo, back into the configuration.
        /// </summary>
        public override bool Validation()
        {
            this.Prop.Et.BD.Date = this.Form.BaseDate;
            this.Prop.Et.BD.TermOfMonths = this.Form.CollectUnit;
            this.Prop.ADB.Server = this.Form.DbInfo.Server;
            this.Prop.ADB.PassPlain = this.Form.DbInfo.PassPlain;
            this.Prop.ADB.IsSavePlain = this.Form.DbInfo.IsSavePlain;
            return true;
        }

        /// <summary>
        /// Overrides without calling Validation, so edits on this page are not copied back when
        /// going back. If the previous node is the license step and the license is regular, that
        /// step would only forward again. It is therefore skipped: back goes to Prev.Prev, the
        /// welcome page.
        /// </summary>
        public override Sequence DecisionBack()
        {
            Sequence Node = null;
            //戻りフォームがライセンス情報かどうかを確認する
            if (Prev is ChkLicenseUI)
            {
                //製品版ライセンスかどうかを確認する
                if (Prop.EnableLicenceInfo == null ||
                    Prop.EnableLicenceInfo.IsEvaluationVersion())
                {
                    Node = Prev;
                }
                else
                {
                    Node = Prev.Prev;
                }
            }
            else
            {
                Node = Prev;
            }
            return Node;
        }

        /// <summary>
        /// The connect delegate goes straight to the form, unlike the disconnect delegate, which
        /// this node keeps.
        /// </summary>
        public override void SetTryCon(Open method)
        {
            this.Form.SetTryCon(method);
        }

        public override void SetTryDisCon(Close method)
        {
            this.method = method;
        }
    }

    /// <summary>
    /// Monitor item page; its flag makes MainUI hand adb.DbGetMonitorItemList to the form.
    /// </summary>
    public class SelectMonitorItemsUI : UISequence
    {
        private FormShowArchiveItems Form
        {
            get
            {
                return Fm as FormShowArchiveItems;
            }
            set
            {
                this.Fm = value;
            }
        }

        public SelectMonitorItemsUI(Sequence prev)
            : base(prev, null)
        {
            Logger.Instance.Debug("");
            this.Form = new FormShowArchiveItems();
            this.Next = new SelectReportDBUI(this);
            this.TryGetMonItem = true;
        }

        public override void SetVersionInfo()
        {
            this.Form.SetVersionInfoString(
                this.ModuleVersion,
                this.ExpireDate);
        }

        /// <summary>
        /// Et is set to null before prop.Et is assigned, so the form's setter runs twice. The
        /// sampling interval comes from the transformation settings.
        /// </summary>
        public override void SetProperty(
            ConfigureProperty prop,
            Point location,
            bool isDbCon)
        {
            Form.Et = null;
            Form.Et = prop.Et;
            Form.SamplingInterval = prop.Trs.Interval.Value;
            base.SetProperty(prop, location, isDbCon);
        }

        public override UISequence Run()
        {
            Logger.Instance.Trace("");
            this.SetVersionInfo();
            return base.Run();
        }

        public override void SetMonitorItemList(GetMonitorItemList method)
        {
            this.Form.SetTryGet(method);
        }

        /// <summary>
        /// Passes the form's extraction and the archive DB info to TrySetExtraction, then stores
        /// the form's extraction and interval and applies the transformation through
        /// TrySetTransformation. It returns true whatever those calls do.
        /// </summary>
        public override bool Validation()
        {
            Extraction entmp = this.Form.Et;
            this.Prop.TrySetExtraction(ref entmp, this.Prop.ADB);
            this.Prop.Et = this.Form.Et;
            this.Prop.Trs.Interval.Value = this.Form.SamplingInterval;
            Transformation trstmp = this.Prop.Trs;
            this.Prop.TrySetTransformation(ref trstmp);
            return true;
        }

        /// <summary>
        /// Going back keeps only the form's extraction; the interval and the TrySet calls are not
        /// applied.
        /// </summary>
        public override Sequence DecisionBack()
        {
            this.Prop.Et = this.Form.Et;
            return this.Prev;
        }
    }


    /// <summary>
    /// Report DB page; its flag makes MainUI hand rdb.DbTryConnect to the form.
    /// </summary>
    public class SelectReportDBUI : UISequence
    {
        private FormSelectReportDB Form
        {
            get
            {
                return Fm as FormSelectReportDB;
            }
            set
            {
                this.Fm = value;
            }
        }

        public SelectReportDBUI(Sequence prev)
            : base(prev, null)
        {
            Logger.Instance.Debug("");
            this.Next = new Finished(this);
            Form = new FormSelectReportDB();
            this.TryRDBCon = true;
        }

        public override void SetVersionInfo()
        {
            this.Form.SetVersionInfoString(
                this.ModuleVersion,
                this.ExpireDate);
        }

        public override void SetTryRDBCon(Open method)
        {
            this.Form.SetTryRDBCon(method); 
        }

        public override void SetProperty(
            ConfigureProperty prop,
            Point location,
            bool isDbCon)
        {
            // The term from the archive step is shown here too, so changes made there appear when
            // this page opens.
            this.Form.CollectUnit = prop.Et.BD.TermOfMonths;
            this.Form.SaveUnit = prop.Ld.SaveUnit;
            this.Form.DbInfo = prop.RDB;
            base.SetProperty(prop, location, isDbCon);
        }

        /// <summary>
        /// Stores the save unit and calls TrySetLoading with the form's DB info. It then copies
        /// only Server, PassPlain and IsSavePlain into the report DB settings, and returns true.
        /// </summary>
        public override bool Validation()
        {
            this.Prop.Ld.SaveUnit = this.Form.SaveUnit;
            Loading ld = this.Prop.Ld;
            DbConnectInfo rdb = this.Form.DbInfo;
            this.Prop.TrySetLoading(ref ld, rdb);
            this.Prop.RDB.Server = this.Form.DbInfo.Server;
            this.Prop.RDB.PassPlain = this.Form.DbInfo.PassPlain;
            this.Prop.RDB.IsSavePlain = this.Form.DbInfo.IsSavePlain;
            return true;
        }

        public override UISequence Run()
        {
            Logger.Instance.Trace("");
            this.SetVersionInfo();
            return base.Run();
        }

        /// <summary>
        /// Keeps the same form values as Validation when going back, but without calling
        /// TrySetLoading.
        /// </summary>
        public override Sequence DecisionBack()
        {
            this.Prop.Ld.SaveUnit = this.Form.SaveUnit;
            this.Prop.RDB.Server = this.Form.DbInfo.Server;
            this.Prop.RDB.PassPlain = this.Form.DbInfo.PassPlain;
            this.Prop.RDB.IsSavePlain = this.Form.DbInfo.IsSavePlain;
            return this.Prev;
        }
    }

    /// <summary>
    /// Last page; its Next is a TerminateUI, so confirming here ends the loop.
    /// </summary>
    public class Finished : UISequence
    {
        private FormFinished Form
        {
            get
            {
                return Fm as FormFinished;
            }
            set
            {
                this.Fm = value;
            }
        }

        public Finished(Sequence prev)
            : base(prev, null)
        {
            Logger.Instance.Debug("");
            this.Next = new TerminateUI();
            this.Form = new FormFinished();
        }

        /// <summary>
        /// Returning SaveConfiguration's result means a failed save makes UISequence.Run throw,
        /// which MainUI.Execute logs and turns into -1.
        /// </summary>
        public override bool Validation()
        {
            // What the steps set is written to the configuration that ReportETL reads.
            return this.Prop.SaveConfiguration();
        }

        public override void SetVersionInfo()
        {
            this.Form.SetVersionInfoString(
                this.ModuleVersion,
                this.ExpireDate);
        }

        /// <summary>
        /// Like the other pages, version text is refreshed just before the dialog opens, since the
        /// license state may have changed on earlier pages.
        /// </summary>
        public override UISequence Run()
        {
            Logger.Instance.Trace("");
            this.SetVersionInfo();
            return base.Run();
        }
    }
}
