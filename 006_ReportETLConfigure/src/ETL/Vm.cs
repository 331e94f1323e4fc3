/*
 * Models two kinds of ETL items, VM event-log targets and VM performance-data targets, each with
 * two concrete subclasses. Static Parse overloads build them from an XML target element, a
 * MonitorItem, explicit parameters, a setup id with an AddInfo string, or stored column values.
 * Each overload first picks the subclass, then copies the common ETLItem fields and composes
 * AddInfo and DataAddInfo as space-joined key-value pairs written with
 * ETLItem.AddInfoKeyValueFormat. Reading AddInfo back depends on ETLItem.AddInfoKeyValueParse
 * producing a regex with a group named "val". Equality compares only Kind, plus LogSource for
 * event-log items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Text.RegularExpressions;

using ReportETLConfigure.DB;
using ReportETLConfigure.LIB;

namespace ReportETLConfigure.ETL
{
	/// <summary>
	/// VM Event Log
	/// </summary>
	public class VMEvtlog : ETLItem
	{
	#region public XElement Name List

		/// <summary>
		/// Each XName is the configuration namespace plus one key constant; the constants are
		/// compile-time values, so they are usable here even though they are declared further down.
		/// </summary>
		public static XName PLogSource = BomETLConfigure.ns + logSource;
		public static XName PLogType = BomETLConfigure.ns + logType;
		public static XName PSourceName = BomETLConfigure.ns + sourceName;
		public static XName PLogLevel = BomETLConfigure.ns + logLevel;
		public static XName PEventID = BomETLConfigure.ns + eventID;

	#endregion //public XElement Name List

	#region Protected validKey
		/// <summary>
		/// These are the ObjectName values for the two event-log variants. The parsers test only
		/// against isHostKey, so any other text, including an empty string, yields a vCenter item.
		/// </summary>
		protected const string isHostKey = "HostAgent";
		protected const string isVCenterKey = "VirtualCenter";

		/// <summary>
		/// These keys are written into AddInfo and DataAddInfo and also spliced into the read-back
		/// regex. Renaming one means strings stored under the old name are no longer matched.
		/// </summary>
		protected const string category = "Category";
		protected const string watchServer = "WatchServer";
		protected const string watchUser = "WatchUser";
		protected const string logSource = "LogSource";
		protected const string logType = "LogType";
		protected const string sourceName = "SRC";
		protected const string logLevel = "LogLevel";
		protected const string eventID = "ID";

	#endregion //Protected validKey

	#region Override Parameter

		/// <summary>
		/// Both event-log subclasses show the shared event-log key as their kind and their fixed
		/// log source name as the object, with no value.
		/// </summary>
		public override string ListViewItemKind
		{
			get
			{
				return ItemKey;
			}
		}

		public override string ListViewItemObject
		{
			get
			{
				return LogSource;
			}
		}

		public override string ListViewItemValue
		{
			get
			{
				return string.Empty;
			}
		}

	#endregion //Override Parameter

	#region Parameter

		// VMEvtlogitem key
		public static string ItemKey 
		{
			get
			{
				return BomETLConfigure.CVMEvtlog;
			}
		}

		/// <summary>
		/// Each subclass declares its own static ItemType, which hides this one when it is accessed
		/// through the subclass name.
		/// </summary>
		public static string ItemType
		{
			get 
			{
				return ItemKey;
			}
		}

		public string LogSource 
		{
			get;
			set;
		}

		public string LogType 
		{
			get;
			set;
		}

		public string SourceName 
		{
			get;
			set;
		}

		public string LogLevel 
		{
			get;
			set;
		}

		/// <summary>
		/// EventID is stored as an int and rendered with ToString in DataAddInfo, so an unset id
		/// appears as "0".
		/// </summary>
		public int EventID 
		{
			get;
			set;
		}

		// DataAddInfoParameter
		public string Category 
		{
			get;
			set;
		}

		public string WatchServer 
		{
			get;
			set;
		}

		public string WatchUser 
		{
			get;
			set;
		}

	#endregion

	#region Constructor

		/// <summary>
		/// Builds an empty target element with Kind set to itemtype and blank Object and Value
		/// children, then records the subclass's fixed log source. The parameterless subclass
		/// constructors use this path.
		/// </summary>
		protected VMEvtlog(string itemtype, string logSource) :
			base(new XElement(BomETLConfigure.PTarget,
					new XElement(PKind, itemtype),
					new XElement(PObject),
					new XElement(PValue))
				)
		{
			this.LogSource = logSource;
		}

		/// <summary>
		/// Wraps an existing element. Kind is assigned after the base constructor has run, so the
		/// item ends with the kind passed by the subclass.
		/// </summary>
		protected VMEvtlog(XElement xe, string kind, string logSource, bool isExc = false) :
			base(xe, isExc)
		{
			this.Kind = kind;
			this.LogSource = logSource;
		}

	#endregion //Constructor

	#region Specified Parse

		/// <summary>
		/// XElementから生成
		/// Excel用
		/// </summary>
		/// <param name="xe"></param>
		/// <param name="isExc"></param>
		/// <returns></returns>
		public static VMEvtlog Parse(XElement xe, bool isExc = false)
		{
			// The subclass is chosen from the text of the Object child, not from Kind.
			return VMEvtlog.ParseFromElement(xe, isExc);
		}

		/// <summary>
		/// MonitorItemから生成
		/// パフォーマンスデータ用
		/// </summary>
		/// <param name="monItem"></param>
		/// <returns></returns>
		public static VMEvtlog Parse(MonitorItem monItem)
		{
			// Only the monitor item's ObjectName is used: "HostAgent" gives a host item and
			// anything else gives a vCenter item. AddInfo then holds just the LogSource pair.
			return VMEvtlog.ParseFromObjectName(monItem.ObjectName);
		}

		/// <summary>
		/// 特定パラメータから生成
		/// パフォーマンスデータ用
		/// </summary>
		/// <param name="ln"></param>
		/// <param name="sn"></param>
		/// <param name="ll"></param>
		/// <param name="ei"></param>
		/// <param name="ctg"></param>
		/// <param name="wSvr"></param>
		/// <param name="wUsr"></param>
		/// <returns></returns>
		public static VMEvtlog Parse(string ln, string sn, string ll, int ei, string ctg, string wSvr, string wUsr)
		{
			// ln does two jobs. An exact match with "EventLog_HostAgent" selects the host subclass
			// and anything else selects vCenter, and ln is then also stored as LogType.
			VMEvtlog item = ParseFromSource(ln);

			item.LogType = ln;
			item.SourceName = sn;
			item.LogLevel = ll;
			item.EventID = ei;
			item.Category = ctg;
			item.WatchServer = wSvr;
			item.WatchUser = wUsr;

			// The LogSource written here is the subclass's fixed name, not ln. For example, ln
			// "Application" gives a vCenter item with LogSource "EventLog_VirtualCenter" and
			// LogType "Application".
			item.DataAddInfo = formatDataAddInfo(item.LogSource, ln, sn, ll, ei, ctg, wSvr, wUsr);

			return item;
		}

		/// <summary>
		/// 拡張情報から生成
		/// </summary>
		/// <param name="setupId"></param>
		/// <param name="addInfo"></param>
		/// <returns></returns>
		public static VMEvtlog Parse(long setupId, string addInfo)
		{
			// VMEvtlogTypeの判定用にParseFromAddInfoを実行
			VMEvtlog item = ParseFromAddInfo(addInfo);
			// AddInfo keeps the caller's string unchanged, even though ParseFromAddInfo has
			// already set a LogSource-only AddInfo.
			item.SetupId = setupId;
			item.AddInfo = addInfo;

			// A setup id of 0 stops after the subclass choice. A nonzero id also parses the common
			// part and rebuilds DataAddInfo from it.
			if (setupId != 0)
			{
				// A temporary ETLItem sharing the item's conf receives the common fields through
				// baseParseAddInfo, and those fields are then copied one by one.
				ETLItem etlItem = new ETLItem(item.conf);
				ETLItem.baseParseAddInfo(ref etlItem, addInfo);

				item.ObjectName = etlItem.ObjectName;
				item.ValueName = etlItem.ValueName;
				item.Scale = etlItem.Scale;
				item.Symbol = etlItem.Symbol;

				item.GrpEnable = etlItem.GrpEnable;
				item.GrpId = etlItem.GrpId;
				item.GrpName = etlItem.GrpName;
				item.MonEnable = etlItem.MonEnable;
				item.MonId = etlItem.MonId;
				item.MonName = etlItem.MonName;
				item.MonY_Value = etlItem.MonY_Value;
				item.MonY_Cond = etlItem.MonY_Cond;
				item.MonR_Value = etlItem.MonR_Value;
				item.MonR_Cond = etlItem.MonR_Cond;

				// In this path DataAddInfo is built from the common fields only, so no event-log
				// keys appear in it.
				item.DataAddInfo = ETLItem.baseFormatDataAddInfo(item.Kind, item.ObjectName, item.ValueName, item.Scale, item.Symbol
																				, item.MonY_Value, item.MonY_Cond, item.MonR_Value, item.MonR_Cond);
			}

			return item;
		}

		/// <summary>
		/// DBに保存された値から生成
		/// DB→PCXML用
		/// </summary>
		/// <param name="setId"></param>
		/// <param name="kind"></param>
		/// <param name="oName"></param>
		/// <param name="vName"></param>
		/// <param name="wScale"></param>
		/// <param name="wSymbol"></param>
		/// <returns></returns>
		public static VMEvtlog Parse(long setId, string kind, string oName, string vName, string wScale, string wSymbol
													, int gEnable = 0, int gId = 0, string gName = "", int mEnable = 0, int mId = 0, string mName = ""
													, string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0")
		{
			// The subclass is selected from oName: "HostAgent" gives a host item and any other
			// text gives vCenter. oName must not be null because Equals is called on it.
			VMEvtlog item = ParseFromObjectName(oName);
			item.Kind = kind;
			item.ObjectName = oName;
			item.ValueName = vName;
			item.Scale = wScale;
			item.Symbol = wSymbol;
			item.GrpEnable = gEnable;
			item.GrpId = gId;
			item.GrpName = gName;
			item.MonEnable = mEnable;
			item.MonId = mId;
			item.MonName = mName;
			item.MonY_Value = mYValue;
			item.MonY_Cond = mYCond;
			item.MonR_Value = mRValue;
			item.MonR_Cond = mRCond;

			// customInfo carries only the LogSource pair, taken from the subclass's fixed name.
			string customInfo = formatAddInfo(item.LogSource);
			// With setId 0 the event-log fields other than LogSource are still unset here. They
			// therefore format as empty strings, and EventID as "0".
			if (setId == 0)
			{
				item.AddInfo = customInfo;

				item.DataAddInfo = formatDataAddInfo(item.LogSource, item.LogType, item.SourceName, item.LogLevel, item.EventID, item.Category, item.WatchServer, item.WatchUser);
			}
			else
			{
				string baseInfo = ETLItem.baseFormatAddInfo(item.Kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond
															, gEnable, gId, gName, mEnable, mId, mName);
				// Skipping the join when baseInfo is empty keeps AddInfo from starting with a
				// space.
				if (string.IsNullOrEmpty(baseInfo))
				{
					item.AddInfo = customInfo;
				}
				else
				{
					item.AddInfo = baseInfo + " " + customInfo;
				}

				item.DataAddInfo = ETLItem.baseFormatDataAddInfo(item.Kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond);
			}

			return item;
		}

		/// <summary>
		/// 固有部をXElementから初期化
		/// </summary>
		/// <param name="xe"></param>
		/// <returns></returns>
		private static VMEvtlog ParseFromElement(XElement xe, bool isExc = false)
		{
			// The Object child is required; without it an InvalidProgramException is thrown. Its
			// text "HostAgent" selects the host subclass and any other text selects vCenter.
			XElement xe2 = xe.Element(ETLItem.PObject);
			if (xe2 == null)
			{
				throw new InvalidProgramException();
			}

			VMEvtlog item = null;
			if (xe2.Value.Equals(VMEvtlog.isHostKey))
			{
				item = new VMEvtlogHost(xe, isExc);
			}
			else
			{
				item = new VMEvtlogVCenter(xe, isExc);
			}
			// AddInfo is replaced by the LogSource pair of the chosen subclass, whatever else the
			// element held.
			item.AddInfo = formatAddInfo(item.LogSource);

			return item;
		}

		/// <summary>
		/// objectNameから初期化
		/// </summary>
		/// <param name="oName"></param>
		/// <returns></returns>
		private static VMEvtlog ParseFromObjectName(string oName)
		{
			VMEvtlog item = null;
			// Exact, case-sensitive comparison: "hostagent" would produce a vCenter item.
			if (oName.Equals(VMEvtlog.isHostKey))
			{
				item = new VMEvtlogHost();
			}
			else
			{
				item = new VMEvtlogVCenter();
			}
			item.AddInfo = formatAddInfo(item.LogSource);

			return item;
		}

		/// <summary>
		/// LogSourceから初期化
		/// </summary>
		/// <param name="ln"></param>
		/// <returns></returns>
		private static VMEvtlog ParseFromSource(string ln)
		{
			VMEvtlog item = null;
			// Only this exact name selects the host subclass. Every other value falls through to
			// vCenter, including the empty string that ParseFromAddInfo passes when the key is
			// absent.
			if (ln.Equals(VMEvtlogHost.LogSourceName))
			{
				item = new VMEvtlogHost();
				item.ObjectName = VMEvtlog.isHostKey;
			}
			else
			{
				item = new VMEvtlogVCenter();
				item.ObjectName = VMEvtlog.isVCenterKey;
			}
			// AddInfo is built from ln rather than from the fixed LogSource. For a vCenter item
			// created from "Application", AddInfo stores "Application" while LogSource is
			// "EventLog_VirtualCenter".
			item.AddInfo = formatAddInfo(ln);

			return item;
		}

		/// <summary>
		/// AddInfoから初期化
		/// DB→PCXML用
		/// </summary>
		/// <param name="addInfo"></param>
		/// <returns></returns>
		private static VMEvtlog ParseFromAddInfo(string addInfo)
		{
			// logSrc stays empty when the LogSource key is not found, which makes ParseFromSource
			// return a vCenter item.
			string logSrc = string.Empty;

			// LogSource
			string pattern = string.Format(AddInfoKeyValueParse, logSource);
			// The pattern is the parse template with the key inserted, and the value is read from
			// its "val" group. Only the first match in the string counts.
			Match m = Regex.Match(addInfo, pattern);
			if (m.Success)
			{
				logSrc = m.Groups["val"].Value;
			}

			return ParseFromSource(logSrc);
		}

		#endregion //Specified Parse

		#region Specified Format

		/// <summary>
		/// 特定AddInfoのフォーマット
		/// 自動で作成する
		/// </summary>
		/// <param name="ls"></param>
		/// <returns></returns>
		private static string formatAddInfo(string ls)
		{
			// A single pair, so the joined result has no separators.
			string[] keyVals = new Dictionary<String, String>()
			{
				{ VMEvtlog.logSource, ls }
			}.Select(r => string.Format(ETLItem.AddInfoKeyValueFormat, r.Key, r.Value)).ToArray();

			return string.Join(" ", keyVals);
		}

		/// <summary>
		/// 全AddInfoのフォーマット
		/// パフォーマンスデータDB登録用データから生成
		/// </summary>
		/// <param name="ls"></param>
		/// <param name="ln"></param>
		/// <param name="sn"></param>
		/// <param name="ll"></param>
		/// <param name="ei"></param>
		/// <param name="ctg"></param>
		/// <param name="wSvr"></param>
		/// <param name="wUsr"></param>
		/// <returns></returns>
		private static string formatDataAddInfo(string ls, string ln, string sn, string ll, int ei, string ctg, string wSvr, string wUsr)
		{
			// Eight pairs are joined by single spaces. Values are inserted as given, and EventID
			// is converted with ToString.
			string[] keyVals = new Dictionary<String, String>()
			{
				{ VMEvtlog.logSource, ls },
				{ VMEvtlog.logType, ln },
				{ VMEvtlog.sourceName, sn },
				{ VMEvtlog.eventID, ei.ToString() },
				{ VMEvtlog.logLevel, ll },
				{ VMEvtlog.category, ctg },
				{ VMEvtlog.watchServer, wSvr },
				{ VMEvtlog.watchUser, wUsr }
			}.Select(r => string.Format(ETLItem.AddInfoKeyValueFormat, r.Key, r.Value)).ToArray();

			return string.Join(" ", keyVals);
		}

		#endregion //Specified Format

		/// <summary>
		/// AddInfoのパース処理（実装
		/// DB→PCXML用
		/// </summary>
		/// <param name="item"></param>
		/// <param name="addInfo"></param>
		/// <returns></returns>
		private static bool parseAddInfo(ref VMEvtlog item, string addInfo)
		{
			// result is never set to false, so the method reports true whatever the input holds.
			bool result = true;

			List<string> keyList = new List<string>();
			keyList.Add(logSource);
			keyList.Add(logType);
			keyList.Add(sourceName);
			keyList.Add(eventID);
			keyList.Add(logLevel);
			keyList.Add(category);
			keyList.Add(watchServer);
			keyList.Add(watchUser);

			// Each key is searched independently across the whole string. A key that is missing
			// leaves the corresponding property as it was.
			foreach (string key in keyList)
			{
				string pattern = string.Format(ETLItem.AddInfoKeyValueParse, key);
				Match m = Regex.Match(addInfo, pattern);
				if (m.Success)
				{
					string val = m.Groups["val"].Value;

					if (key.Equals(VMEvtlog.logSource))
					{
						item.LogSource = val;
					}
					if (key.Equals(VMEvtlog.logType))
					{
						item.LogType = val;
					}
					if (key.Equals(VMEvtlog.sourceName))
					{
						item.SourceName = val;
					}
					if (key.Equals(VMEvtlog.eventID))
					{
						int num = 0;
						// EventID changes only when the text converts; otherwise the previous
						// value stays.
						if (LIB.Extensions.ToInt(val, out num))
						{
							item.EventID = num;
						}
					}
					if (key.Equals(VMEvtlog.category))
					{
						item.Category = val;
					}
					if (key.Equals(VMEvtlog.watchServer))
					{
						item.WatchServer = val;
					}
					if (key.Equals(VMEvtlog.watchUser))
					{
						item.WatchUser = val;
					}
				}
			}
			return result;
		}

		#region implements Equals, GetHashCode

		/// <summary>
		/// Two event-log items are equal when both Kind and LogSource match, so the other event-log
		/// fields do not affect equality.
		/// </summary>
		public override bool Equals(object obj)
		{
			var other = obj as VMEvtlog;
			if (other == null)
			{
				return false;
			}

			if (!this.Kind.Equals(other.Kind))
			{
				return false;
			}

			if (!this.LogSource.Equals(other.LogSource))
			{
				return false;
			}

			return true;
		}

		public override int GetHashCode()
		{
			// The hash combines the same two fields that Equals compares, which keeps equal items
			// hashing alike.
			return this.Kind.GetHashCode() ^
					this.LogSource.GetHashCode();
		}

		#endregion //implements Equals, GetHashCode
	}

	/// <summary>
	/// VMEvtlogHost
	/// Host Log
	/// </summary>
	public class VMEvtlogHost : VMEvtlog
	{
		/// <summary>
		/// その固有ロググループの場合イベントログ名が固定なためKeyが兼用
		/// </summary>
		public static readonly string LogSourceName = "EventLog_HostAgent";

		/// <summary>
		/// Supplies the Kind given to the base constructors; it hides VMEvtlog.ItemType.
		/// </summary>
		public static string ItemType
		{
			get 
			{
				return BomETLConfigure.CVMEvtlogHost;
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public VMEvtlogHost() :
			base(ItemType, LogSourceName)
		{
			// The ObjectName key "HostAgent" is what ParseFromElement and ParseFromObjectName test,
			// so a host item read back keeps its type.
			this.ObjectName = VMEvtlog.isHostKey;
		}

		/// <summary>
		/// コンストラクタ(XElement)
		/// </summary>
		/// <param name="xe"></param>
		/// <param name="isExc"></param>
		public VMEvtlogHost(XElement xe, bool isExc = false) :
			base(xe, ItemType, LogSourceName, isExc)
		{

		}

	}

	/// <summary>
	/// VMEvtlogVCenter
	/// vCenter Log
	/// </summary>
	public class VMEvtlogVCenter : VMEvtlog
	{
		/// <summary>
		/// その固有ロググループの場合イベントログ名が固定なためKeyが兼用
		/// </summary>
		public static readonly string LogSourceName = "EventLog_VirtualCenter";

		/// <summary>
		/// Same as the host variant, supplying the vCenter Kind.
		/// </summary>
		public static string ItemType
		{
			get
			{
				return BomETLConfigure.CVMEvtlogVCenter;
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public VMEvtlogVCenter() :
			base(ItemType, LogSourceName)
		{
			// Sets the "VirtualCenter" key, which the parsers do not test for; they treat every
			// non-host ObjectName as vCenter.
			this.ObjectName = VMEvtlog.isVCenterKey;
		}

		/// <summary>
		/// コンストラクタ(XElement)
		/// </summary>
		/// <param name="xe"></param>
		/// <param name="isExc"></param>
		public VMEvtlogVCenter(XElement xe, bool isExc = false) :
			base(xe, ItemType, LogSourceName, isExc)
		{

		}

	}


	/// <summary>
	/// VM Perform Data
	/// </summary>
	public class VMPerf : ETLItem
	{
	#region public XElement Name List

		/// <summary>
		/// Only Counter and GuestName have XML names. Instance and AggregateFunc appear only in the
		/// AddInfo strings.
		/// </summary>
		public static XName PCounter = BomETLConfigure.ns + counter;
		public static XName PGuest = BomETLConfigure.ns + guest;

	#endregion //public XElement Name List

	#region Protected validKey

		/// <summary>
		/// Keys used in the AddInfo pairs; instance and agFunc are also looked up by regex in
		/// ParseFromAddInfo.
		/// </summary>
		private const string counter = "Counter";
		private const string guest = "GuestName";
		// Target Parameter
		private const string instance = "Instance";
		private const string agFunc = "AggregateFunc";

	#endregion //Protected validKey

	#region Parameter

		// item key
		public static string ItemKey
		{
			get
			{
				return BomETLConfigure.CVMPerf;
			}
		}

		public static string ItemType
		{
			get
			{
				return VMPerf.ItemKey;
			}
		}

		/// <summary>
		/// Shows Kind, then ItemType as the object. The subclasses override the object with their
		/// own ItemType.
		/// </summary>
		public override string ListViewItemKind
		{
			get
			{
				return Kind;
			}
		}

		public override string ListViewItemObject
		{
			get
			{
				return ItemType;
			}
		}

		public override string ListViewItemValue
		{
			get
			{
				return string.Empty;
			}
		}

		public string Cntr
		{
			get;
			set;
		}

		public string GuestName
		{
			get;
			set;
		}

		public string Instance
		{
			get;
			set;
		}

		public string AggregateFunc
		{
			get;
			set;
		}

	#endregion

	#region Constructor

		/// <summary>
		/// Builds an empty target element with Kind set to itemtype, for use by the parameterless
		/// subclass constructors.
		/// </summary>
		protected VMPerf(string itemtype) :
			base(new XElement(BomETLConfigure.PTarget,
					new XElement(PKind, itemtype),
					new XElement(PObject),
					new XElement(PValue))
				)
		{
		}

		/// <summary>
		/// Kind is assigned after the base constructor, so the subclass's ItemType is what the item
		/// keeps.
		/// </summary>
		protected VMPerf(XElement xe, string kind, bool isExc = false) :
			base(xe, isExc)
		{
			this.Kind = kind;
		}

		/// <summary>
		/// Builds a target with an empty Kind child. ParseFromAddInfo uses it only to obtain a Conf
		/// for base parsing.
		/// </summary>
		private VMPerf() :
			base(new XElement(BomETLConfigure.PTarget,
					new XElement(PKind),
					new XElement(PObject),
					new XElement(PValue))
				)
		{

		}

	#endregion //Constructor

	#region Specified Parse

		/// <summary>
		/// MonitorItemから生成
		/// パフォーマンスデータ用
		/// </summary>
		/// <param name="monItem"></param>
		/// <returns></returns>
		public static VMPerf Parse(MonitorItem monItem)
		{
			// A null or empty ObjectName gives a host item; any other text gives a guest item.
			return VMPerf.ParseFromObjectName(monItem.ObjectName);
		}

		/// <summary>
		/// XElementから生成
		/// Excel用
		/// </summary>
		/// <param name="xe"></param>
		/// <param name="isExc"></param>
		/// <returns></returns>
		public static VMPerf Parse(XElement xe, bool isExc = false)
		{
			// The Kind child is required and is compared with VMPerfHost.ItemType; any other text,
			// including empty, yields a guest item.
			XElement xe2 = xe.Element(ETLItem.PKind);
			if (xe2 == null)
			{
				throw new InvalidProgramException();
			}

			VMPerf item = null;
			if (VMPerfHost.ItemType.Equals(xe2.Value))
			{
				item = new VMPerfHost(xe, isExc);
			}
			else
			{
				item = new VMPerfGuest(xe, isExc);
			}

			return item;
		}

		/// <summary>
		/// DBに保存された値から生成
		/// DB→PCXML用
		/// </summary>
		/// <param name="setId"></param>
		/// <param name="kind"></param>
		/// <param name="oName"></param>
		/// <param name="vName"></param>
		/// <param name="wScale"></param>
		/// <param name="wSymbol"></param>
		/// <returns></returns>
		public static VMPerf Parse(long setId, string kind, string oName, string vName, string wScale, string wSymbol, string wOption
													, int gEnable = 0, int gId = 0, string gName = "", int mEnable = 0, int mId = 0, string mName = ""
													, string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0")
		{
			// The subclass follows from oName, host when it is empty, before all the stored
			// columns are copied in.
			VMPerf item = ParseFromObjectName(oName);
			item.ObjectName = oName;
			item.ValueName = vName;
			item.Scale = wScale;
			item.Symbol = wSymbol;
			item.GrpEnable = gEnable;
			item.GrpId = gId;
			item.GrpName = gName;
			item.MonEnable = mEnable;
			item.MonId = mId;
			item.MonName = mName;
			item.MonY_Value = mYValue;
			item.MonY_Cond = mYCond;
			item.MonR_Value = mRValue;
			item.MonR_Cond = mRCond;

			// GuestName and Cntr mirror ObjectName and ValueName, so a guest's name is its object
			// name and the counter is the value name.
			item.GuestName = oName;
			item.Cntr = vName;

			// The option string is split on single spaces, and the first token starting with
			// "-instance" supplies the text after its last colon. For example, "-instance:eth0
			// -AggregateFunc:avg" gives Instance "eth0" and AggregateFunc "avg", while a bare
			// "-instance" gives an empty string.
			string ins = wOption.Split(' ').Where(r => r.StartsWith("-instance")).FirstOrDefault();
			item.Instance = string.IsNullOrEmpty(ins) ? string.Empty
						: ins.Contains(':') ? ins.Split(':').Last() : string.Empty;
			string agf = wOption.Split(' ').Where(r => r.StartsWith("-AggregateFunc")).FirstOrDefault();
			item.AggregateFunc = string.IsNullOrEmpty(agf) ? string.Empty
						: agf.Contains(':') ? agf.Split(':').Last() : string.Empty;

			// item.Kind here is whatever the chosen subclass constructor established, since this
			// overload assigns no kind.
			item.AddInfo = formatAddInfo(item.GuestName, item.Cntr, item.Instance, item.AggregateFunc, item.Kind, item.ObjectName, item.ValueName, item.Scale, item.Symbol
																, item.GrpEnable, item.GrpId, item.GrpName, item.MonEnable, item.MonId, item.MonName
																, item.MonY_Value, item.MonY_Cond, item.MonR_Value, item.MonR_Cond);
			// oName and vName equal GuestName and Cntr at this point, so the first pairs match
			// those in AddInfo.
			item.DataAddInfo = formatDataAddInfo(oName, vName, item.Instance, item.AggregateFunc, item.Kind, item.ObjectName, item.ValueName, item.Scale, item.Symbol
																, item.MonY_Value, item.MonY_Cond, item.MonR_Value, item.MonR_Cond);

			return item;
		}

		/// <summary>
		/// AddInfoから生成
		/// 拡張部分除く
		/// </summary>
		/// <param name="setId"></param>
		/// <param name="addInfo"></param>
		/// <returns></returns>
		public static VMPerf Parse(long setId, string addInfo)
		{
			// VMPerfTypeの判定用にParseFromAddInfoを実行
			VMPerf item = ParseFromAddInfo(addInfo);
			// The caller's AddInfo is stored unchanged, and DataAddInfo is rebuilt from the fields
			// just parsed.
			item.SetupId = setId;
			item.AddInfo = addInfo;

			item.DataAddInfo = formatDataAddInfo(item.GuestName, item.Cntr, item.Instance, item.AggregateFunc, item.Kind, item.ObjectName, item.ValueName, item.Scale, item.Symbol
																, item.MonY_Value, item.MonY_Cond, item.MonR_Value, item.MonR_Cond);

			return item;
		}

		/// <summary>
		/// objectNameから初期化
		/// </summary>
		/// <param name="oName"></param>
		/// <returns></returns>
		private static VMPerf ParseFromObjectName(string oName)
		{
			VMPerf item = null;
			if (string.IsNullOrEmpty(oName))
			{
				item = new VMPerfHost();
			}
			else
			{
				item = new VMPerfGuest();
			}

			return item;
		}

		/// <summary>
		/// AddInfoから初期化
		/// DB→PCXML用
		/// </summary>
		/// <param name="addInfo"></param>
		/// <returns></returns>
		private static VMPerf ParseFromAddInfo(string addInfo)
		{
			// A throwaway VMPerf provides a Conf, so the common part can be parsed before the
			// subclass is known.
			var conf = new VMPerf().Conf;
			ETLItem parsed = new ETLItem(conf);
			ETLItem.baseParseAddInfo(ref parsed, addInfo);

			// objectNameから生成
			VMPerf item = ParseFromObjectName(parsed.ObjectName);
			// 共通パラメータの代入
			item.ObjectName = parsed.ObjectName;
			// Common fields are copied from the temporary item because the real subclass instance
			// exists only once ObjectName is known.
			item.ValueName = parsed.ValueName;
			item.Scale = parsed.Scale;
			item.Symbol = parsed.Symbol;
			// 全グループ固有パラメータの代入
			item.GrpEnable = parsed.GrpEnable;
			item.GrpId = parsed.GrpId;
			item.GrpName = parsed.GrpName;
			item.MonEnable = parsed.MonEnable;
			item.MonId = parsed.MonId;
			item.MonName = parsed.MonName;
			item.MonY_Value = parsed.MonY_Value;
			item.MonY_Cond = parsed.MonY_Cond;
			item.MonR_Value = parsed.MonR_Value;
			item.MonR_Cond = parsed.MonR_Cond;

			// GuestName and Cntr are taken from the parsed common fields, not read from the
			// GuestName or Counter pairs in addInfo.
			item.GuestName = item.ObjectName;
			item.Cntr = item.ValueName;

			List<string> keyList = new List<string>();
			keyList.Add(instance);
			keyList.Add(agFunc);

			// Instance and AggregateFunc are set only when their keys are present. Otherwise they
			// stay null, which string formatting renders as empty.
			foreach (string key in keyList)
			{
				string pattern = string.Format(ETLItem.AddInfoKeyValueParse, key);
				Match m = Regex.Match(addInfo, pattern);
				if (m.Success)
				{
					string val = m.Groups["val"].Value;

					if (key.Equals(instance))
					{
						item.Instance = val;
					}
					if (key.Equals(agFunc))
					{
						item.AggregateFunc = val;
					}
				}
			}

			return item;
		}

		#endregion //Specified Parse

		#region Specified Format

		/// <summary>
		/// 特定AddInfoのフォーマット
		/// </summary>
		/// <returns></returns>
		private static string formatAddInfo(string guest, string cntr, string ins, string agf, string kind, string oName, string vName, string wScale, string wSymbol 
																, int gEnable = 0, int gId = 0, string gName = "", int mEnable = 0, int mId = 0, string mName = ""
																, string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0")
		{
			// The four VM-specific pairs are built here and then appended after the common AddInfo
			// part.
			string[] keyVals = new Dictionary<String, String>() 
			{ 
				{ VMPerf.guest, guest},
				{ counter, cntr },
				{ instance, ins },
				{ agFunc, agf }
			}.Select(r => string.Format(ETLItem.AddInfoKeyValueFormat, r.Key, r.Value)).ToArray();

			string customInfo = string.Join(" ", keyVals);
			string baseInfo = ETLItem.baseFormatAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond
																				, gEnable, gId, gName, mEnable, mId, mName);

			// When the common part is empty, the result is just the VM pairs, with no leading
			// space.
			if (string.IsNullOrEmpty(baseInfo))
			{
				baseInfo = customInfo;
			}
			else
			{
				baseInfo = baseInfo + " " + customInfo;
			}

			return baseInfo;

		}

		/// <summary>
		/// 全AddInfoのフォーマット
		/// パフォーマンスデータDB登録用データから生成
		/// </summary>
		/// <returns></returns>
		private static string formatDataAddInfo(string guest, string cntr, string ins, string agf, string kind, string oName, string vName, string wScale, string wSymbol 
																, string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0")
		{
			// Same layout as formatAddInfo, but the common part comes from baseFormatDataAddInfo,
			// which takes no group or monitor ids.
			string[] keyVals = new Dictionary<String, String>() 
			{ 
				{ VMPerf.guest, guest},
				{ VMPerf.counter, cntr },
				{ VMPerf.instance, ins },
				{ VMPerf.agFunc, agf }
			}.Select(r => string.Format(ETLItem.AddInfoKeyValueFormat, r.Key, r.Value)).ToArray();

			string customInfo = string.Join(" ", keyVals);
			string baseInfo = ETLItem.baseFormatDataAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond);

			if (string.IsNullOrEmpty(baseInfo))
			{
				baseInfo = customInfo;
			}
			else
			{
				baseInfo = baseInfo + " " + customInfo;
			}

			return baseInfo;
		}

		#endregion //Specified Format

		#region implements Equals, GetHashCode

		/// <summary>
		/// Equality depends on Kind alone, so any two host items are equal regardless of guest,
		/// counter or instance.
		/// </summary>
		public override bool Equals(object obj)
		{
			var other = obj as VMPerf;
			if (other == null)
			{
				return false;
			}

			if (!this.Kind.Equals(other.Kind))
			{
				return false;
			}

			return true;
		}

		public override int GetHashCode()
		{
			// Hashing on Kind alone matches Equals.
			return this.Kind.GetHashCode();
		}

		#endregion //implements Equals, GetHashCode
	}

	#region VMPerfHost

	/// <summary>
	/// VMPerfHost
	/// Host Performance Data
	/// </summary>
	public class VMPerfHost : VMPerf 
	{
		public static string ItemType
		{
			get
			{
				return BomETLConfigure.CVMPerfHost;
			}
		}

		/// <summary>
		/// Lists the host type name as the list-view object in place of the base VMPerf name.
		/// </summary>
		public override string ListViewItemObject
		{
			get
			{
				return ItemType;
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public VMPerfHost() :
			base(ItemType)
		{

		}

		/// <summary>
		/// コンストラクタ(XElement)
		/// </summary>
		/// <param name="xe"></param>
		/// <param name="isExc"></param>
		public VMPerfHost(XElement xe, bool isExc = false) :
			base(xe, ItemType, isExc)
		{
		}
	}

	#endregion //VMPerfHost

	#region VMPerfGuest

	/// <summary>
	/// VMPerfGuest
	/// Guest Performance Data
	/// </summary>
	public class VMPerfGuest : VMPerf 
	{
		public static string ItemType
		{
			get
			{
				return BomETLConfigure.CVMPerfGuest;
			}
		}

		/// <summary>
		/// Lists the guest type name as the list-view object; the guest name itself is not shown
		/// here.
		/// </summary>
		public override string ListViewItemObject
		{
			get
			{
				return ItemType;
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public VMPerfGuest() :
			base(ItemType)
		{

		}

		/// <summary>
		/// コンストラクタ(XElement)
		/// </summary>
		/// <param name="xe"></param>
		/// <param name="isExc"></param>
		public VMPerfGuest(XElement xe, bool isExc = false) :
			base(xe, ItemType, isExc)
		{
		}
	}

	#endregion //VMPerfGuest


}
