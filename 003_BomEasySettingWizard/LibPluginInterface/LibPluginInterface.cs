/*
 * Contracts between the wizard host and its page plugins. Every page implements IWizardPage, whose
 * Load, Save and Cancel mark showing the page, moving forward and aborting. Group and
 * PluginSetting are read from the XML page settings and name the module and class behind each
 * page. The other interfaces are optional roles a page can take on: choosing functions, loading or
 * exporting a settings package, showing the result, driving the navigation buttons or locking the
 * page list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace LibPluginInterface
{
    /// <summary>
    /// ウィザードの1ページ
    /// </summary>
    public interface IWizardPage
    {
        /// <summary>ページとして表示するコントロール</summary>
        UserControl Content { get; }

        /// <summary>ページが表示される時</summary>
        void Load();

        /// <summary>次のページへ進む時</summary>
        void Save();

        /// <summary>ウィザードが中断された時</summary>
        void Cancel();

        /// <summary>次へ進めるかどうか</summary>
        bool IsValid { get; }

        /// <summary>
        /// Heading and subheading shown for the page.
        /// </summary>
        string Title { get; }

        string SubTitle { get; }
    }

    /// <summary>
    /// 機能グループ (WizardPageSettings.xml)
    /// </summary>
    public class Group
    {
        public int Idx { get; set; }

        public string name { get; set; }

        /// <summary>false: グループのページは選択できず、常に表示する</summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Pages of this group as listed in the XML file.
        /// </summary>
        public PluginSetting[] PluginList { get; set; }
    }

    /// <summary>
    /// ページのプラグイン (WizardPageSettings.xml)
    /// </summary>
    public class PluginSetting
    {
        public int Idx { get; set; }

        /// <summary>アプリケーションフォルダからのモジュールのパス</summary>
        public string ModuleName { get; set; }

        /// <summary>IWizardPage を実装したクラスの名前空間付きの名前</summary>
        public string NameSpaceClass { get; set; }

        /// <summary>既定で選択されているかどうか</summary>
        public bool Default { get; set; }

        /// <summary>
        /// Not read from or written to the XML; holds the page object at run time.
        /// </summary>
        [XmlIgnore]
        public IWizardPage Page { get; set; }
    }

    /// <summary>
    /// 機能の選択が変わった時の通知
    /// </summary>
    public class UpdateMenuEventArgs : EventArgs
    {
        /// <summary>
        /// Group and function whose selection changed, and whether the function is now checked.
        /// </summary>
        public string group { get; set; }

        public string function { get; set; }

        public bool Checked { get; set; }
    }

    /// <summary>
    /// 機能を選択するページ
    /// </summary>
    public interface ISelectFunction
    {
        bool Setted { get; }

        void SetFunctions(List<Group> functions);

        void SetCheck(int id, bool isCheck);

        /// <summary>
        /// Raised with UpdateMenuEventArgs when a function is checked or unchecked.
        /// </summary>
        event EventHandler<UpdateMenuEventArgs> UpdateMenuEvent;
    }

    /// <summary>
    /// 既存の設定を読み込むページ
    /// </summary>
    public interface ILoadFilePath
    {
        string LoadPath { get; }

        bool isNewFile { get; }
    }

    /// <summary>
    /// 設定ファイルを読み書きする機能のページ
    /// </summary>
    public interface IFileImportExport
    {
        /// <summary>設定を初期状態に戻す</summary>
        void ResetSetting();

        /// <summary>rootPath の設定を読み込む。設定があれば true。</summary>
        bool ImportFile(string rootPath);

        /// <summary>rootPath に設定を書き出す</summary>
        bool ExportFile(string rootPath);
    }

    /// <summary>
    /// インストーラと出力先を選ぶページ
    /// </summary>
    public interface IExportFilePath
    {
        string InstallerPath { get; }

        string ExportRootPath { get; }
    }

    /// <summary>
    /// 書き出しの結果
    /// </summary>
    public struct EXPORT_RESULT
    {
        /// <summary>
        /// How the export ended, as a DialogResult, together with the message that goes with it.
        /// </summary>
        public DialogResult result;

        public string message;

        public EXPORT_RESULT(DialogResult result, string message)
        {
            this.result = result;
            this.message = message;
        }
    }

    /// <summary>
    /// 設定パッケージを書き出すページ
    /// </summary>
    public interface IExportFiles
    {
        string InstallerPath { get; set; }

        string ExportRootPath { get; set; }

        /// <summary>
        /// Pages whose settings can be written, each through IFileImportExport.ExportFile.
        /// </summary>
        IFileImportExport[] ExportFiles { get; set; }

        EXPORT_RESULT ExportResult { get; }
    }

    /// <summary>
    /// 完了ページ
    /// </summary>
    public interface ICompletecs
    {
        string ComplateMessage { get; set; }
    }

    /// <summary>
    /// ナビゲーションボタンを自分で操作するページ
    /// </summary>
    public interface IControlNavigation
    {
        /// <summary>
        /// Hands the page the host whose button flags it may set; RefreshNaviBtn applies the flags.
        /// </summary>
        void RegisterHostNaviControl(IControlNaviBtnHost naviHost);
    }

    /// <summary>
    /// ナビゲーションボタンをページに任せるホスト
    /// </summary>
    public interface IControlNaviBtnHost
    {
        bool IsCustomNaviBtn { get; set; }

        bool CancelBtnEnabled { get; set; }

        bool NextBtnEnabled { get; set; }

        bool PreviousBtnEnabled { get; set; }

        void RefreshNaviBtn();
    }

    /// <summary>
    /// 表示中はページ一覧のリンクを無効にするページ
    /// </summary>
    public interface IMenuTreeControl
    {
        bool IsMenuLinkDisabled { get; }
    }
}
