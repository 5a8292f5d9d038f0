/*
 * Lists the config item kinds the DevOps system saves, each with a Description attribute holding
 * its display text. Only TestSaveType sets a value, so every other member takes the next integer
 * from Unknown = 0. That makes position in the list the numeric order the sequential download
 * relies on.
 */
using System.ComponentModel;

namespace SiMon_Classes
{
	/// <summary>
	/// The types of Configs that can be saved by the DevOps system. 
	/// <para>The order of the enum values is important, as the actions rely on a sequential download based on itemtype</para>
	/// </summary>
	public enum DevOpsSaveType
	{
		/// <summary>
		/// Unknown is 0, the value any uninitialised DevOpsSaveType field holds.
		/// </summary>
		[Description("Unknown type")]
		Unknown,
		[Description("XNSystem")]
		XNSystem,
		[Description("XNSystemHistory")]
		XNSystemHistory,
		/// <summary>
		/// Numbering example: Unknown 0, XNSystem 1, XNSystemHistory 2, so Images is 3; inserting a
		/// member above this line shifts every later value by one.
		/// </summary>
		[Description("Images")]
		Images,
		[Description("Datakonfigs")]
		Datakonfigs,
		[Description("Formulas")]
		Formulas,
		[Description("Macros")]
		Macros,
		[Description("Macro templates")]
		MacroTemplates,
		[Description("Common macro code")]
		CommonMacroCode,
		[Description("Rule")]
		Rule,
		[Description("Rule detail")]
		RuleDetail,
		[Description("Rule result")]
		RuleResult,
		[Description("Users")]
		Users,
		[Description("XAML schema")]
		XAML,
		[Description("HTML schema")]
		HTML,
		[Description("Mail")]
		Mail,
		[Description("SMS")]
		SMS,
		[Description("Exports")]
		Exports,
		[Description("Filter in")]
		FilterIN,
		[Description("Location")]
		Location,
		[Description("Notification")]
		Notification,
		[Description("Evist calc")]
		EvistCalc,
		[Description("CMI UDP")]
		CMIUDP,
		[Description("CMI UDP Read")]
		CMIUDPRead,
		[Description("CMI UDP Write")]
		CMIUDPWrite,
		[Description("CMI CGI Data")]
		CMICGIData,
		[Description("CMI CGI Net")]
		CMICGINet,
		[Description("Basic UDP")]
		BasicUDP,
		[Description("REST API class")]
		REST_API_Classes,
		[Description("REST API Method")]
		REST_API_Methods,
		[Description("BACNet Property")]
		BACNetProperty,
		[Description("BACNet Transport")]
		BACNetTransport,
		[Description("BACNet Server Property")]
		BACNetServerProperty,
		[Description("Beckhoff Net")]
		BeckhoffNet,
		[Description("KNX Net")]
		KNXNet,
		[Description("KNX Data")]
		KNXData,
		[Description("Modbus master")]
		ModbusMaster,
		[Description("Modbus slave")]
		ModbusSlave,
		[Description("Modbus item")]
		ModbusItem,
		[Description("OPC Clients")]
		OPCClients,
		[Description("SNMP Manager")]
		SNMP,
		[Description("Neural Net")]
		NeuralNet,
		[Description("S7")]
		S7,
		/// <summary>
		/// HostWebSocketConnector is 43, the last sequential value; a member added after it takes
		/// 44 without moving the others.
		/// </summary>
		[Description("HostWebSocketConnector")]
		HostWebSocketConnector,
		#region Testing
		/// <summary>
		/// TestSaveType is fixed at 666, outside the sequential range; a member placed after it
		/// would take 667.
		/// </summary>
		[Description("Test element")]
		TestSaveType = 666,
		#endregion
	}
}
