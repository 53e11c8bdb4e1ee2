/*
 * Models a vendor custom LLRP message that carries up to seven optional test-command parameters
 * plus any number of extra custom parameters, and converts it between an object, a binary bit
 * stream and XML text. ToBitArray writes the header and then each parameter that is set, in a
 * fixed order. FromBitArray reads the same layout back in that order. ToString and FromString do
 * the same for XML. The Custom list is shared by every path and fills only through
 * AddCustomParameter, whose true/false result also tells the binary decoder when to stop.
 */
using System;
using System.Collections;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;
using System.Xml;
using Org.LLRP.LTK.LLRPV1.Impinj;

namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
public class
MSG_IMPINJ_TCS_COMMAND : MSG_CUSTOM_MESSAGE 
{
    /// <summary>
    /// base class member identifies the vendor Organization
    /// </summary>
    public uint VENDOR_ID
    {
        get { return this.VendorIdentifier; }
    }

    /// <summary>
    /// base class member specifies the vendor subtype of message
    /// </summary>
    public byte SUB_TYPE
    {
        get { return this.MessageSubtype; }
    }
    /// <summary>
    /// Each command field is optional: null means the parameter is absent and is skipped on output.
    /// These fields are serialized in declaration order, and decoding expects that same order.
    /// </summary>
    public PARAM_ImpinjTestReadCmd ImpinjTestReadCmd;
    public PARAM_ImpinjTestWriteCmd ImpinjTestWriteCmd;
    public PARAM_ImpinjTestCarrierCancellationCmd ImpinjTestCarrierCancellationCmd;
    public PARAM_ImpinjTestRSSICalibrationCmd ImpinjTestRSSICalibrationCmd;
    public PARAM_ImpinjTestMicrocontrollerCmd ImpinjTestMicrocontrollerCmd;
    public PARAM_ImpinjTestRead32Cmd ImpinjTestRead32Cmd;
    public PARAM_ImpinjTestWrite32Cmd ImpinjTestWrite32Cmd;

    /// <summary>
    /// Filled through AddCustomParameter. The encoders emit its entries after all the named command
    /// fields.
    /// </summary>
    public readonly CustomParameterArrayList Custom =
                            new CustomParameterArrayList();

    /// <summary>
    /// These two values are written into every encoded message and are exposed through VENDOR_ID
    /// and SUB_TYPE.
    /// </summary>
    public MSG_IMPINJ_TCS_COMMAND ()
    {
        VendorIdentifier = 25882u;
        MessageSubtype = 200;
    }
    /// <summary>
    /// Accepts parameters that implement the message's custom-parameter interface, or whose runtime
    /// type is exactly PARAM_Custom. A subclass of PARAM_Custom without the interface fails the
    /// exact type check and is rejected. A false result makes the binary decoder stop its custom
    /// loop.
    /// </summary>
    public Boolean AddCustomParameter(ICustom_Parameter param)
    {
        if (param is IIMPINJ_TCS_COMMAND_Custom_Param)
        {
            this.Custom.Add(param);
            return true;
        }
        else if (param.GetType() == typeof(PARAM_Custom))
        {
            this.Custom.Add(param);
            return true;
        }
        else
            return false;
    }
    public override Boolean[] ToBitArray()
    {
        int         indx;
        int         objCount;
        
        // Bits are appended in order, so bArr.Length is the count of bits written so far.
        AutoGrowingBitArray bArr = new AutoGrowingBitArray(10000);
        Util.AppendIntToBitArray(/* reserved*/ 0, 3, bArr);
        Util.AppendIntToBitArray(this.version, 3, bArr);
        Util.AppendIntToBitArray((uint) this.msgType, 10, bArr);
        // msgLen is only a placeholder here. The true size is computed after all parameters are
        // appended and written over this field below.
        Util.AppendIntToBitArray(this.msgLen, 32, bArr);
        Util.AppendIntToBitArray(this.msgID, 32, bArr);
        Util.AppendIntToBitArray(this.VendorIdentifier, 32, bArr);
        Util.AppendIntToBitArray(this.MessageSubtype, 8, bArr);
        if (ImpinjTestReadCmd != null)
        {
            this.ImpinjTestReadCmd.AppendToBitArray(bArr);
        }
        if (ImpinjTestWriteCmd != null)
        {
            this.ImpinjTestWriteCmd.AppendToBitArray(bArr);
        }
        if (ImpinjTestCarrierCancellationCmd != null)
        {
            this.ImpinjTestCarrierCancellationCmd.AppendToBitArray(bArr);
        }
        if (ImpinjTestRSSICalibrationCmd != null)
        {
            this.ImpinjTestRSSICalibrationCmd.AppendToBitArray(bArr);
        }
        if (ImpinjTestMicrocontrollerCmd != null)
        {
            this.ImpinjTestMicrocontrollerCmd.AppendToBitArray(bArr);
        }
        if (ImpinjTestRead32Cmd != null)
        {
            this.ImpinjTestRead32Cmd.AppendToBitArray(bArr);
        }
        if (ImpinjTestWrite32Cmd != null)
        {
            this.ImpinjTestWrite32Cmd.AppendToBitArray(bArr);
        }
        if (Custom != null)
        {
            objCount = Custom.Length;
            for (indx = 0; indx < objCount; indx++)
            {
                this.Custom[indx].AppendToBitArray(bArr);
            }
        }
        // The size is counted in whole bytes. For example, a message with no parameters is
        // 3+3+10+32+32+32+8 = 120 bits, so msgSize is 15.
        int msgSize = bArr.Length / 8;
        Boolean[] retArr = new Boolean[bArr.Length];
        bArr.CopyTo(retArr, 0);
        // Offset 16 is just past the 3 reserved, 3 version and 10 type bits, so the computed byte
        // count replaces the 32-bit length field.
        Util.ConvertIntToBitArray((uint)msgSize, 32).CopyTo(retArr, 16);
        return retArr;

    }
    /// <summary>
    /// The cursor is passed by ref and advanced past everything consumed. A null result means the
    /// bits at the cursor are not this message, and the cursor is restored by the wrong-type path.
    /// </summary>
    public static MSG_IMPINJ_TCS_COMMAND FromBitArray (ref System.Collections.BitArray  bit_array, ref int cursor, int length)
    {
        if (cursor > length)
        {
            return null;
        }
        ArrayList   parameterList;
        Boolean     breakFromWhileLoop;
        int         lastParamEnd;
        parameterList = new ArrayList();
        MSG_IMPINJ_TCS_COMMAND impinjtcscommand = new MSG_IMPINJ_TCS_COMMAND();
        // The 3 reserved and 3 version bits are skipped without being read, so the decoded object
        // keeps its default version.
        cursor += 6;// reserved and ver 
       
        // Is this the correct type?
        // note that we could match up typeIDs to make sure they're derivable
        if ((ushort) Util.CalculateVal(ref bit_array, ref cursor, 10) != impinjtcscommand.msgType)
        {
            // Six skipped bits plus ten type bits make 16. Rewinding by 16 returns the cursor to
            // where this attempt began, so another decoder can try the same bits.
            cursor -= 16;
            return null;        // wrong typeNum
        }

        // check Length, identifier and messageType
        // make sure everything's there for the minimum size...
        impinjtcscommand.msgLen = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
        impinjtcscommand.msgID = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
        // Vendor and subtype are read into the object as found; the constructor's values are not
        // compared against them here.
        impinjtcscommand.VendorID = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);

        impinjtcscommand.SubType = (byte)Util.CalculateVal(ref bit_array, ref cursor, 8);

        // Each command decoder is tried once, in the order ToBitArray writes them. Whatever each
        // returns, null included, becomes the field's value.
        impinjtcscommand.ImpinjTestReadCmd = PARAM_ImpinjTestReadCmd.FromBitArray(ref bit_array , ref cursor, length);
        impinjtcscommand.ImpinjTestWriteCmd = PARAM_ImpinjTestWriteCmd.FromBitArray(ref bit_array , ref cursor, length);
        impinjtcscommand.ImpinjTestCarrierCancellationCmd = PARAM_ImpinjTestCarrierCancellationCmd.FromBitArray(ref bit_array , ref cursor, length);
        impinjtcscommand.ImpinjTestRSSICalibrationCmd = PARAM_ImpinjTestRSSICalibrationCmd.FromBitArray(ref bit_array , ref cursor, length);
        impinjtcscommand.ImpinjTestMicrocontrollerCmd = PARAM_ImpinjTestMicrocontrollerCmd.FromBitArray(ref bit_array , ref cursor, length);
        impinjtcscommand.ImpinjTestRead32Cmd = PARAM_ImpinjTestRead32Cmd.FromBitArray(ref bit_array , ref cursor, length);
        impinjtcscommand.ImpinjTestWrite32Cmd = PARAM_ImpinjTestWrite32Cmd.FromBitArray(ref bit_array , ref cursor, length);
        {
// note lastParam for backtracking because the custom parameter decoding process
// just keeps decoding the same type repeatedly
            do
            {
                // Each pass records where it began, so a failed or rejected attempt can be undone.
                lastParamEnd = cursor;
                breakFromWhileLoop = false;
                ICustom_Parameter customParam = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if (customParam != null)
                {
                    // The loop continues only while decoding succeeds and the message accepts the
                    // result. A null or a rejected parameter ends it.
                    if (impinjtcscommand.AddCustomParameter(customParam))
                        breakFromWhileLoop = true;
                }

            }
            while (breakFromWhileLoop);
            // Rewinds past the attempt that ended the loop, so the bits it consumed stay available
            // to the caller.
            cursor = lastParamEnd;
        }
        return impinjtcscommand;
    }
    public override string ToString()
    {

        int     indx;
        int     objCount;
        // The root element declares the core namespace as the default, plus the vendor prefix and
        // schema locations, followed by Version and MessageID attributes.
        string s = "<EvreviaInt:IMPINJ_TCS_COMMAND";
        s += string.Format(" xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");

        s += " xmlns:EvreviaInt=\"http://vendor-internal.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44\"\n";
        s += " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
        s += string.Format(" xsi:schemaLocation=\"{0} {1} {2} {3}\"\n",
                           "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0",
                           "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0/llrp.xsd",
                           "http://vendor-internal.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44",
                           "http://vendor-internal.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/VendorInternal.xsd");
        s += " Version=\"" + this.version +
        "\" MessageID=\"" +  MSG_ID    + "\">\r\n";
        // Children appear in the same fixed order as in the binary form, each indented one level
        // by Util.Indent.
        if( this.ImpinjTestReadCmd != null)
        {
            s += Util.Indent(this.ImpinjTestReadCmd.ToString());
        }
        if( this.ImpinjTestWriteCmd != null)
        {
            s += Util.Indent(this.ImpinjTestWriteCmd.ToString());
        }
        if( this.ImpinjTestCarrierCancellationCmd != null)
        {
            s += Util.Indent(this.ImpinjTestCarrierCancellationCmd.ToString());
        }
        if( this.ImpinjTestRSSICalibrationCmd != null)
        {
            s += Util.Indent(this.ImpinjTestRSSICalibrationCmd.ToString());
        }
        if( this.ImpinjTestMicrocontrollerCmd != null)
        {
            s += Util.Indent(this.ImpinjTestMicrocontrollerCmd.ToString());
        }
        if( this.ImpinjTestRead32Cmd != null)
        {
            s += Util.Indent(this.ImpinjTestRead32Cmd.ToString());
        }
        if( this.ImpinjTestWrite32Cmd != null)
        {
            s += Util.Indent(this.ImpinjTestWrite32Cmd.ToString());
        }
        if (this.Custom != null)
        {
            objCount = this.Custom.Length;
            for (indx = 0; indx < objCount; indx++)
            {
                s += Util.Indent(this.Custom[indx].ToString());
            }
        }
        // The closing tag has no trailing newline.
        s += "</EvreviaInt:IMPINJ_TCS_COMMAND>";
        return s;

    }
    public static MSG_IMPINJ_TCS_COMMAND FromString(string str)
    {
        XmlDocument     doc;
        XmlNode         local;

        XmlNodeList     impinjtestreadcmd;
        XmlNodeList     impinjtestwritecmd;
        XmlNodeList     impinjtestcarriercancellationcmd;
        XmlNodeList     impinjtestrssicalibrationcmd;
        XmlNodeList     impinjtestmicrocontrollercmd;
        XmlNodeList     impinjtestread32cmd;
        XmlNodeList     impinjtestwrite32cmd;


        doc = new XmlDocument();
        // With no resolver, LoadXml does not fetch external DTDs or entities referenced by the
        // input.
        doc.XmlResolver = null;

        doc.LoadXml(str);
        local = doc.DocumentElement;

        // Set up namespace manager for XPath
        XmlNamespaceManager  nsmgr =
                    new XmlNamespaceManager(local.OwnerDocument.NameTable);

        // Both the empty prefix and llrp map to the core namespace, so lookups by plain or
        // llrp-prefixed names resolve the same way.
        nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
        nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
        nsmgr.AddNamespace("EvreviaInt", "http://vendor-internal.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");

        MSG_IMPINJ_TCS_COMMAND impinjtcscommand  = new MSG_IMPINJ_TCS_COMMAND();

        try
        {
            // The ID is parsed as a 32-bit value; an unparsable ID is swallowed, leaving the
            // default ID.
            impinjtcscommand.MSG_ID = Convert.ToUInt32(
                XmlUtil.GetNodeAttrValue(local, "MessageID"));
        }
        catch{}
        // Only the first matching node of each command type is decoded; further duplicates are
        // ignored.
        impinjtestreadcmd = XmlUtil.GetXmlNodes( local, "ImpinjTestReadCmd", nsmgr);
        if (impinjtestreadcmd.Count != 0)
        {
            impinjtcscommand.ImpinjTestReadCmd = PARAM_ImpinjTestReadCmd.FromXmlNode( impinjtestreadcmd[0]);
        }

        impinjtestwritecmd = XmlUtil.GetXmlNodes( local, "ImpinjTestWriteCmd", nsmgr);
        if (impinjtestwritecmd.Count != 0)
        {
            impinjtcscommand.ImpinjTestWriteCmd = PARAM_ImpinjTestWriteCmd.FromXmlNode( impinjtestwritecmd[0]);
        }

        impinjtestcarriercancellationcmd = XmlUtil.GetXmlNodes( local, "ImpinjTestCarrierCancellationCmd", nsmgr);
        if (impinjtestcarriercancellationcmd.Count != 0)
        {
            impinjtcscommand.ImpinjTestCarrierCancellationCmd = PARAM_ImpinjTestCarrierCancellationCmd.FromXmlNode( impinjtestcarriercancellationcmd[0]);
        }

        impinjtestrssicalibrationcmd = XmlUtil.GetXmlNodes( local, "ImpinjTestRSSICalibrationCmd", nsmgr);
        if (impinjtestrssicalibrationcmd.Count != 0)
        {
            impinjtcscommand.ImpinjTestRSSICalibrationCmd = PARAM_ImpinjTestRSSICalibrationCmd.FromXmlNode( impinjtestrssicalibrationcmd[0]);
        }

        impinjtestmicrocontrollercmd = XmlUtil.GetXmlNodes( local, "ImpinjTestMicrocontrollerCmd", nsmgr);
        if (impinjtestmicrocontrollercmd.Count != 0)
        {
            impinjtcscommand.ImpinjTestMicrocontrollerCmd = PARAM_ImpinjTestMicrocontrollerCmd.FromXmlNode( impinjtestmicrocontrollercmd[0]);
        }

        impinjtestread32cmd = XmlUtil.GetXmlNodes( local, "ImpinjTestRead32Cmd", nsmgr);
        if (impinjtestread32cmd.Count != 0)
        {
            impinjtcscommand.ImpinjTestRead32Cmd = PARAM_ImpinjTestRead32Cmd.FromXmlNode( impinjtestread32cmd[0]);
        }

        impinjtestwrite32cmd = XmlUtil.GetXmlNodes( local, "ImpinjTestWrite32Cmd", nsmgr);
        if (impinjtestwrite32cmd.Count != 0)
        {
            impinjtcscommand.ImpinjTestWrite32Cmd = PARAM_ImpinjTestWrite32Cmd.FromXmlNode( impinjtestwrite32cmd[0]);
        }

        // Listing the named commands here keeps them from being decoded a second time as generic
        // custom parameters.
        string[] lExcludeList = { "ImpinjTestReadCmd", "ImpinjTestWriteCmd", "ImpinjTestCarrierCancellationCmd", "ImpinjTestRSSICalibrationCmd", "ImpinjTestMicrocontrollerCmd", "ImpinjTestRead32Cmd", "ImpinjTestWrite32Cmd" };
        ArrayList customNodes = XmlUtil.GetXmlNodeCustomChildren(local, lExcludeList, nsmgr);
        if (customNodes != null)
        {
            for (int i = 0; i < customNodes.Count; ++i)
            {
                    ICustom_Parameter customParam = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)customNodes[i]);
                    if (customParam != null)
                    {
                        // The acceptance result is ignored, so a decoded parameter the message
                        // rejects is silently dropped.
                        impinjtcscommand.AddCustomParameter(customParam);
                    }
            }
        }
        return impinjtcscommand;
    }
    [Obsolete("Custom messages are derived from MSG_CUSTOM_MESSAGE")]
    public MSG_CUSTOM_MESSAGE ToCustomMessage()
    {
        // The message already derives from MSG_CUSTOM_MESSAGE, so the same instance is returned.
        return this;
    }

    [Obsolete("Custom messages are derived from MSG_CUSTOM_MESSAGE")]
    public static MSG_IMPINJ_TCS_COMMAND FromCustomMessage(MSG_CUSTOM_MESSAGE msg)
    {
        // The as cast yields null when msg is not this message type, rather than throwing.
        return msg as MSG_IMPINJ_TCS_COMMAND;
    }
}
}
