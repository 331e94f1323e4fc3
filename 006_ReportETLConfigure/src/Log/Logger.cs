/*
 * Provides one process-wide logger that filters messages by a severity level. Each accepted line
 * goes to the console and, when a file path is set, is also appended to that file. Callers get the
 * single instance through Instance, may call Init to set the level and file, then call the level
 * methods, each of which decides from the current level whether to pass the message to Output.
 * Output takes the caller's stack frame to name the calling class and method at Debug and Trace
 * levels. The level and file path are static and shared by all threads.
 */
using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.IO;

namespace ReportETLConfigure.Log
{
    public class Logger
    {
        /// <summary>
        /// Order matters: Debug is lowest at -1, then Trace at 0 up to None at 4, and each method
        /// lists the levels that suppress it.
        /// </summary>
        public enum Level { Debug = -1, Trace, Info, Warn, Error, None };

        private static string file;

        private static object syncRoot = new object();
        private static System.Threading.ReaderWriterLock rwl = new System.Threading.ReaderWriterLock();
        /// <summary>
        /// The level stays Warn until Init is called.
        /// </summary>
        private Logger()
        {
            lv = Level.Warn;
        }

        private static Logger instance;

        public static Level lv { get; private set; }

        /// <summary>
        /// Double-checked locking creates the instance once; syncRoot is also the lock that
        /// serializes console writes.
        /// </summary>
        public static Logger Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new Logger();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// logLv is parsed by Extensions.Parse, and a null or empty logFile turns file output off.
        /// </summary>
        public void Init(string logLv, string logFile)
        {
            lv = ReportETLConfigure.Log.Extensions.Parse(logLv);
            file = logFile;
        }
        /// <summary>
        /// Exception and Error messages are suppressed only at None. At Debug level they get a tag
        /// prefix; at other levels the text is written bare.
        /// </summary>
        public void Exception(string msg = "")
        {
            if (lv == Level.None)
            {
                return;
            }
            string logstr = string.Empty;
            if (lv == Level.Debug)
            {
                logstr = "[Exception]:" + msg;
            }
            else
            {
                logstr = msg;
            }
            // StackFrame(1) is the frame of whoever called this method, so Output reports the
            // caller rather than the logger.
            Output(new StackFrame(1), logstr);
        }
        public void Error(string msg = "")
        {
            if (lv == Level.None)
            {
                return;
            }
            string logstr = string.Empty;
            if (lv == Level.Debug)
            {
                logstr = "[Error]:" + msg;
            }
            else
            {
                logstr = msg;
            }
            Output(new StackFrame(1), logstr);
        }
        /// <summary>
        /// Shown at Debug, Trace, Info and Warn levels.
        /// </summary>
        public void Warn(string msg = "")
        {
            switch (lv)
            {
                case Level.Error:
                case Level.None:
                    return;
            }
            string logstr = string.Empty;
            if (lv == Level.Debug)
            {
                logstr = "[Warn]:" + msg;
            }
            else
            {
                logstr = msg;
            }
            Output(new StackFrame(1), logstr);
        }
        /// <summary>
        /// Shown at Debug, Trace and Info levels.
        /// </summary>
        public void Info(string msg = "")
        {
            switch (lv)
            {
                case Level.Warn:
                case Level.Error:
                case Level.None:
                    return;
            }
            string logstr = string.Empty;
            if (lv == Level.Debug)
            {
                logstr = "[Info]:" + msg;
            }
            else
            {
                logstr = msg;
            }
            Output(new StackFrame(1), logstr);
        }
        /// <summary>
        /// Shown only at Debug and Trace, and always tagged.
        /// </summary>
        public void Trace(string msg = "")
        {
            switch (lv)
            {
                case Level.Info:
                case Level.Warn:
                case Level.Error:
                case Level.None:
                    return;
            }
            Output(new StackFrame(1), "[Trace]:" + msg);
        }
        public void Debug(string msg = "")
        {
            if (lv != Level.Debug)
            {
                return;
            }
            Output(new StackFrame(1), "[Debug]:" + msg);
        }
        /// <summary>
        /// At Debug or Trace the line carries the thread id, a millisecond timestamp, the caller's
        /// class and method, and the message. At other levels it carries only the thread id,
        /// timestamp and message. The value labelled pid is the managed thread id, not the process
        /// id.
        /// </summary>
        public void Output(StackFrame sf, string msg = "")
        {
            int pid = Thread.CurrentThread.ManagedThreadId;
            var module = sf.GetMethod().Module.Name;
            var className = sf.GetMethod().DeclaringType.Name;
            var methodName = sf.GetMethod().Name;
            var now = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff");
            string cslog = string.Format("[{0}] {1} {2}", pid, now, msg);
            string filelog = string.Format("[{0}] {1} {2} {3} {4}", pid, now, className, methodName, msg);
            string log = string.Empty;
            if (lv == Level.Debug || lv == Level.Trace)
            {
                log = filelog;
            }
            else
            {
                log = cslog;
            }

            lock (syncRoot)
            {
                Console.WriteLine(log);
            }
            if (!(file == null || file == string.Empty))
            {
                // A timeout of -1 makes the writer lock wait indefinitely, so concurrent threads
                // append whole lines one at a time. The file is opened and closed for each line
                // and encoded as Shift-JIS.
                rwl.AcquireWriterLock(-1);
                try
                {
                    using (FileStream fs = File.Open(file, FileMode.Append))
                    {
                        using (
                        StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.GetEncoding("shift-jis"))
                        )
                        {
                            sw.WriteLine(log);
                        }
                    }
                }
                finally
                {
                    rwl.ReleaseWriterLock();
                }
            }

        }

    }
}
