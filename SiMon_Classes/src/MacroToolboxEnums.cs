/*
 * Defines the helper categories and the helper code snippet types offered in the macro toolbox.
 * Each helper type's Description attribute holds its display label, and for the timed and startup
 * trigger entries it holds the trigger token text. Neither enum sets explicit values, so the
 * members number from 0 in the listed order.
 */
using System.ComponentModel;

namespace SiMon_Classes
{
    /// <summary>
    /// The types of helpers in <see cref="ucMacroToolbox"/>
    /// </summary>
    public enum MacroToolboxHelperCategory
    {
	    /// <summary>
	    /// Datakonfig is 0 and DBW is 8; neither enum records which category a helper type belongs
	    /// to.
	    /// </summary>
	    Datakonfig,
	    Exports,
	    UDP,
	    Logging,
	    Solar,
	    LoadProfiles,
	    TriggerDKs,
	    MacroName,
	    DBW,
    }

	/// <summary>
	/// Defines the type of helper macro code shown in <see cref="ucMacroToolbox"/>.
	/// </summary>
	public enum MacroToolboxHelperType
	{
		/// <summary>
		/// CreateDatakonfig_AllProperties is 0, CreateDatakonfig_Short is 1 and so on; reordering
		/// members changes these numbers.
		/// </summary>
		[Description("Create datakonfig full")]
		CreateDatakonfig_AllProperties,
		[Description("Create datakonfig short")]
		CreateDatakonfig_Short,
		[Description("Get datakonfig last value")]
		GetDatakonfigValue,
		[Description("Set datakonfig value")]
		SetDatakonfigValue,
		[Description("Get datakonfig before last value")]
		GetDatakonfigBeforeLastValue,
		[Description("Get datakonfig course")]
		GetDatakonfigCourse,
		[Description("Use defined export")]
		DefinedExport,
		[Description("Use undefined export")]
		UndefinedExport,
		[Description("Write to file")]
		WriteToFile,
		[Description("Log info")]
		LogInfo,
		[Description("Log error")]
		LogError,
		[Description("Send email")]
		SendEmail,
		[Description("Create UDP receiver")]
		CreateUDPReceiver,
		[Description("Send UDP using DB")]
		SendUDPUsingDB,
		[Description("Send UDP without using DB")]
		SendUDPWithoutUsingDB,
        [Description("Solar - Get sunrise time")]
        SolarSunrise,
		[Description("Solar - Get sunset time")]
		SolarSunset,
		[Description("Solar - Get noon time")]
		SolarNoon,
		[Description("Solar - Get height angle")]
		SolarHeightAngle,
		[Description("Solar - Get direction angle")]
		SolarDirectionAngle,
		[Description("Create load profile 24/7")]
		LoadProfileCreate247,
		[Description("Create load profile 24/3")]
		LoadProfileCreate243,
		[Description("Create load profile 24/1")]
		LoadProfileCreate241,
		[Description("Calculate load profile")]
		LoadProfileCalculate,
		[Description("Get single load profile value")]
		LoadProfileSingleValue,
		[Description("Create diagram datakonfig")]
		LoadProfileCreateDiagramDK,
		[Description("Trigger DK macro header")]
		TriggerDK_Header,
		[Description("Trigger DK evaluation")]
		TriggerDK_Eval,
		/// <summary>
		/// From here through TriggerDK_1y the descriptions are @-prefixed tokens rather than plain
		/// labels; the startup ones add a numeric suffix such as +10.
		/// </summary>
		[Description("@OnStartUp")]
		TriggerDK_OnStartUp,
		[Description("@OnStartUp+10")]
		TriggerDK_OnStartUp10,
		[Description("@OnStartUp+30")]
		TriggerDK_OnStartUp30,
		[Description("@OnStartUp+60")]
		TriggerDK_OnStartUp60,
		[Description("@OnStartUp+300")]
		TriggerDK_OnStartUp300,
		[Description("@100MS")]
		TriggerDK_100MS,
		[Description("@Sekunde")]
		TriggerDK_1s,
		[Description("@Minute")]
		TriggerDK_1min,
		[Description("@Stunde")]
		TriggerDK_1h,
		[Description("@Tag")]
		TriggerDK_1d,
		[Description("@Monat")]
		TriggerDK_1m,
		[Description("@Jahr")]
		TriggerDK_1y,
		[Description("Current macro name")]
		CurrentMacroName,
		[Description("Current macro name as part of dk name")]
		DataKonfigUsingMacroName
	}
}
