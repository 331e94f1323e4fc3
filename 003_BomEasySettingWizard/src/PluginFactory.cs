/*
 * Loads an assembly from a file path and creates an instance of one named public, non-abstract
 * class in it that implements the interface T. The interface name is taken from T once in the
 * constructor. Errors while creating the instance are logged and shown in a message box, not
 * thrown.
 */
using System;
using System.Reflection;
using BomEasySettingWizard.Properties;
using NLog;

namespace BomEasySettingWizard 
{
	/// <summary>
	/// プラグインをロードするクラス
	/// </summary>
	public class PluginFactory<T>
	{
        private static readonly LoggerEx _logger = LogManager.GetCurrentClassLogger(typeof(LoggerEx)) as LoggerEx;

		#region private メンバ
		/// <summary>
		/// プラグインのインターフェイス名
		/// </summary>
		private readonly string _ipluginName = "";
		#endregion

		#region constructor
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PluginFactory() 
		{
			// GetInterface in Create is called with this namespace-qualified name, so an interface
			// only matches when its namespace and name are both the same as T's.
			_ipluginName = typeof(T).FullName;
		}
		#endregion

		#region public メソッド
		/// <summary>
		/// プラグインを生成する
		/// </summary>
		/// <param name="modulePath">プラグインのパス</param>
		/// <param name="namespaceClassName">プラグインのインターフェイスの実装クラス名</param>
		public T Create(string modulePath, string namespaceClassName)
		{
			T plugin = default(T);

			Assembly assembly = Assembly.LoadFrom(modulePath);
			Type[] types = assembly.GetTypes();
			foreach(Type t in types)
			{
				if(t.IsClass && 
					t.IsPublic && 
					(!t.IsAbstract) &&
					(null != t.GetInterface(_ipluginName)))
				{
                    // 名前が一致するクラスのみ生成する
					if(namespaceClassName == t.FullName)
					{
						// 望みのインターフェイスを継承しているクラスがみつかったそのインスタンスに指定したインターフェイスの参照を返す
						try {
							plugin = (T)assembly.CreateInstance(t.FullName);
						}
						catch (Exception ex) {
							_logger.LoggingExceptionMessageBox(string.Format(Resources.PluginNoInterface, modulePath, namespaceClassName), ex, true);
						}
						break;
					}
				}
			}

			// This is default(T), which is null for an interface type, when no class had the
			// requested full name or when creating or casting its instance failed.
			return plugin;
		}
		#endregion
	}
}
