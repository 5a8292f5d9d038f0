namespace SiMon_Classes;

/// <summary>
/// Defines the content type (mostly datatype) to download during the DevOps process.
/// <para><b>Note: OBSOLETE!</b></para>
/// <para>If a new data type is needed, please add it and add an optional split piece to update the <see cref="ResultItem.Default"/> getter property and the <see cref="DevOpsClient.HandleNewVersion(DevOpsServer.INF.Platform, SavableContent, ClientPayload, Action{DevOpsResult}, CancellationToken)"/> and <see cref="DevOpsClient.UploadAsync(Action{DevOpsResult}, SavableContent)"/> methods in DevOps.Client.</para>
/// </summary>
public enum SavableContent
{
    Unspecified,
    DK,
    CommonMacroCode,
    MacroEditorConfiguration,
    MacroTemplate,
    Macro,
    Rule,
    Formula,
    XamlSchema,
    HtmlSchema,
    Image,
    User,
    IO_APIClasses,
    IO_APIMethods,
    IO_KNX,
    IO_ModBusMaster,
    IO_ModBusSlave,
    IO_TAInput,
    IO_TAOutput,
    IO_HostWebsocketConnector,
    UDP_Input,
    IO_BacNetServerProp,
    IO_BacNetProp,
    IO_BacNetTransport,
    Beckhoff,
    CMICGIDATA,
    CMICGINET,
    OPCClients,
    SNMP,
    CMIUDP,
    export,
    FilterIN,
    mail,
    Notification,
    NeuralNet,
    S7,
    BasicUDP,
    XNSystemHistory,
    XNSystemConfig,

    #region Testing

    TestingType = 666

    #endregion Testing
}
