/*
 * Declares empty marker interfaces. Each one extends ICustom_Parameter and adds no member, so
 * implementing one asks nothing of a custom parameter class beyond ICustom_Parameter itself. No
 * marker extends another, so carrying one never brings another with it. A class that may sit under
 * several parents implements the marker of each of them.
 */
namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
    // Each interface marks the custom parameters allowed inside the message or parameter it is named after;
    // AddCustomParameter accepts a child that carries the parent's marker.
    public interface IIMPINJ_FORKLIFT_DEBUG_COMMAND_Custom_Param : ICustom_Parameter { }
    /// <summary>
    /// A command and its response have separate markers (…_COMMAND and …_RESPONSE here, …Cmd and
    /// …Rsp below), so a parameter allowed in a command is not thereby allowed in its response.
    /// </summary>
    public interface IIMPINJ_FORKLIFT_DEBUG_RESPONSE_Custom_Param : ICustom_Parameter { }
    public interface IIMPINJ_SET_ALGO_PARAMS_Custom_Param : ICustom_Parameter { }
    public interface IIMPINJ_SET_ALGO_PARAMS_RESPONSE_Custom_Param : ICustom_Parameter { }
    public interface IIMPINJ_TCS_COMMAND_Custom_Param : ICustom_Parameter { }
    public interface IIMPINJ_TCS_RESPONSE_Custom_Param : ICustom_Parameter { }
    public interface IImpinjAISpecStopTrigger_Custom_Param : ICustom_Parameter { }
    public interface IImpinjAISpecSwitchCommand_Custom_Param : ICustom_Parameter { }
    public interface IImpinjAntennaDwellTime_Custom_Param : ICustom_Parameter { }
    public interface IImpinjEnableAccessSpecReport_Custom_Param : ICustom_Parameter { }
    /// <summary>
    /// The Enable… markers are distinct from the markers of the parameters whose names they share,
    /// such as IImpinjEnableOpSpecNumRetries_Custom_Param and IImpinjOpSpecNumRetries_Custom_Param.
    /// A child allowed in one of these parents is not thereby allowed in the other.
    /// </summary>
    public interface IImpinjEnableOpSpecNumRetries_Custom_Param : ICustom_Parameter { }
    public interface IImpinjEnableOpSpecTimestamp_Custom_Param : ICustom_Parameter { }
    public interface IImpinjForkliftRawCmd_Custom_Param : ICustom_Parameter { }
    public interface IImpinjForkliftRawRsp_Custom_Param : ICustom_Parameter { }
    public interface IImpinjForkliftReadCmd_Custom_Param : ICustom_Parameter { }
    public interface IImpinjForkliftReadRsp_Custom_Param : ICustom_Parameter { }
    public interface IImpinjForkliftWriteCmd_Custom_Param : ICustom_Parameter { }
    public interface IImpinjForkliftWriteRsp_Custom_Param : ICustom_Parameter { }
    public interface IImpinjHiddenS1Boost_Custom_Param : ICustom_Parameter { }
    public interface IImpinjOpSpecNumRetries_Custom_Param : ICustom_Parameter { }
    public interface IImpinjOpSpecTimestamp_Custom_Param : ICustom_Parameter { }
    public interface IImpinjSilentS1Boost_Custom_Param : ICustom_Parameter { }
    public interface IImpinjTagNak_Custom_Param : ICustom_Parameter { }
    public interface IImpinjTestCarrierCancellationCmd_Custom_Param : ICustom_Parameter { }
    public interface IImpinjTestCarrierCancellationRsp_Custom_Param : ICustom_Parameter { }
    public interface IImpinjTestContinuousTxSpec_Custom_Param : ICustom_Parameter { }
    public interface IImpinjTestMicrocontrollerCmd_Custom_Param : ICustom_Parameter { }
    public interface IImpinjTestMicrocontrollerRsp_Custom_Param : ICustom_Parameter { }
    public interface IImpinjTestRSSICalibrationCmd_Custom_Param : ICustom_Parameter { }
    public interface IImpinjTestRSSICalibrationRsp_Custom_Param : ICustom_Parameter { }
    public interface IImpinjTestRead32Cmd_Custom_Param : ICustom_Parameter { }
    public interface IImpinjTestRead32Rsp_Custom_Param : ICustom_Parameter { }
    public interface IImpinjTestReadCmd_Custom_Param : ICustom_Parameter { }
    public interface IImpinjTestReadRsp_Custom_Param : ICustom_Parameter { }
    public interface IImpinjTestWrite32Cmd_Custom_Param : ICustom_Parameter { }
    public interface IImpinjTestWrite32Rsp_Custom_Param : ICustom_Parameter { }
    public interface IImpinjTestWriteCmd_Custom_Param : ICustom_Parameter { }
    public interface IImpinjTestWriteRsp_Custom_Param : ICustom_Parameter { }
    /// <summary>
    /// IRfOpResponses_Custom_Param has no Impinj prefix, but like every other marker here it
    /// extends ICustom_Parameter directly and declares nothing.
    /// </summary>
    public interface IRfOpResponses_Custom_Param : ICustom_Parameter { }
}
