/*
 * Wraps a machine-wide named mutex so that separate processes, including ones in other sessions or
 * under other accounts, can exclude each other. The constructor creates or opens the mutex and
 * waits for it, and Dispose releases it only if it was acquired.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace BomRouteSelectorKicker.Common
{
    /// <summary>
    /// 名前付きグローバルMutexをラップして、複数アプリケーション間での排他制御を実現します。
    /// using文を利用して、確実にMutexを解放することを推奨します。
    /// 例:
    /// <code>
    /// using (var gm = new GlobalMutex("MyMutexName", 0))
    /// {
    ///     if (!gm.IsAcquired)
    ///     {
    ///         // Mutexが取得できなかった場合の処理
    ///         Console.WriteLine("Another instance is running.");
    ///         return;
    ///     }
    ///     // Mutexが利用できる時だけ排他処理を実行する
    ///     // ここにクリティカルセクションのコードを記述
    /// }
    /// </code>
    /// </summary>
    public sealed class GlobalMutex : IDisposable
    {
        // prefixはMutexの名前衝突を防ぐための文字列
        private const string MutexPrefix = @"MUTEX_TORVATRA_BOM_";

        private System.Threading.Mutex _mutex; // 名前付き Mutex オブジェクト
        private bool _owned;                    // Mutex の所有権取得成否
        private bool _disposed;

        /// <summary>
        /// グローバルMutexを構築し、取得を試みます。
        /// </summary>
        /// <param name="name">Prefixを含まないMutex名</param>
        /// <param name="timeoutMilliseconds">
        /// 所有権取得のタイムアウト(ミリ秒)。
        /// Timeout.Infiniteで無限待機。
        /// </param>
        public GlobalMutex(string name, int timeoutMilliseconds)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name), "name cannot be null");
            }
            // The Global\ prefix makes every session see the same mutex.
            var mutexName = $@"Global\{MutexPrefix}{name}";
            // Granting everyone full control lets a process under any account open it.
            var worldSid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            var rule = new MutexAccessRule(worldSid, MutexRights.FullControl, AccessControlType.Allow);
            var security = new MutexSecurity();
            security.AddAccessRule(rule);
            _mutex = new System.Threading.Mutex(false, mutexName, out _, security);
            try
            {
                // A timeout of 0 only tests and returns at once, and false means another holder
                // still has it.
                _owned = _mutex.WaitOne(timeoutMilliseconds);
            }
            catch (AbandonedMutexException)
            {
                // The previous owner ended without releasing it, but ownership still passes to
                // this wait.
                _owned = true;
            }
        }

        /// <summary>
        /// Mutexの所有権が取得できたかどうか
        /// </summary>
        public bool IsAcquired => _owned;

        /// <summary>
        /// Mutexを解放・破棄
        /// </summary>
        public void Dispose()
        {
            if (!_disposed)
            {
                if (_owned)
                {
                    // Only the owning thread can release a mutex, so Dispose must run on the
                    // constructing thread.
                    _mutex.ReleaseMutex();
                    _owned = false;
                }
                _mutex.Dispose();
                _disposed = true;
            }
        }
    }
}
