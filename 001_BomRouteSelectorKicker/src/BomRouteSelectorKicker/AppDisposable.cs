/*
 * When disposed, deletes the mail settings file and the cURL parameter file named by a
 * BomSelectorCmd, but only if the YamlDel setting is on.
 */
using BomRouteSelectorKicker.Arguments;
using System;

namespace BomRouteSelectorKicker
{
    public class AppDisposable : IDisposable
    {
        private readonly BomSelectorCmd _cmd;
        private bool disposedValue;

        public AppDisposable(BomSelectorCmd cmd)
        {
            this._cmd = cmd;
        }

        // このコードは、破棄可能なパターンを正しく実装できるように追加されました。
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue stops the files being deleted twice. The finalizer path deletes them
            // as well, because disposing is never checked.
            if (!disposedValue)
            {
                if (Properties.Settings.Default.YamlDel)
                {
                    BomRouteSelectorKicker.Common.Utils.FileDelete(this._cmd.MailSettingPath);
                    BomRouteSelectorKicker.Common.Utils.FileDelete(this._cmd.CurlParameterFile);
                }

                disposedValue = true;
            }
        }

        // 上の Dispose(bool disposing) にアンマネージド リソースを解放するためのコードが含まれる場合にのみ、ファイナライザーをオーバーライドします。
        ~AppDisposable()
        {
            // このコードを変更しないでください。クリーンアップ コードを上の Dispose(bool disposing) に記述します。
            Dispose(false);
        }
    }
}
