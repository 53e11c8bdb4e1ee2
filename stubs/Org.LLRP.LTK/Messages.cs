// Stand-in for the LLRP toolkit's message base and the core LLRP messages and parameters the program sends through
// LLRPClient (ROSpec management, reader configuration and capabilities). Written from the callers in this project;
// the core messages are data classes, passed to the reader as objects.
using System;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1
{
    /// <summary>An LLRP message: 3 reserved bits, 3-bit version, 10-bit type, 32-bit length, 32-bit ID, body.</summary>
    public class Message
    {
        protected ushort version = 1;
        protected ushort msgType;
        protected uint msgLen;
        protected uint msgID;

        public uint MSG_ID
        {
            get { return msgID; }
            set { msgID = value; }
        }

        /// <summary>The binary form; a message without a binary form here throws.</summary>
        public virtual bool[] ToBitArray()
        {
            throw new NotSupportedException(GetType().Name + " has no LLRP binary encoding in this toolkit");
        }
    }

    /// <summary>A vendor's message (type 1023): vendor identifier and 8-bit subtype follow the header.</summary>
    public class MSG_CUSTOM_MESSAGE : Message
    {
        public uint VendorIdentifier;
        public byte MessageSubtype;
        // The vendor identifier and subtype as read from a frame.
        public uint VendorID;
        public byte SubType;

        public MSG_CUSTOM_MESSAGE()
        {
            msgType = 1023;
        }
    }

    public enum ENUM_ROSpecState { Disabled = 0, Inactive = 1, Active = 2 }

    public enum ENUM_ROSpecStartTriggerType { Null = 0, Immediate = 1, Periodic = 2, GPI = 3 }

    public enum ENUM_ROSpecStopTriggerType { Null = 0, Duration = 1, GPI_With_Timeout = 2 }

    public class PARAM_ROSpecStartTrigger : Parameter
    {
        public ENUM_ROSpecStartTriggerType ROSpecStartTriggerType;

        public PARAM_ROSpecStartTrigger() { typeID = 179; }
    }

    public class PARAM_ROSpecStopTrigger : Parameter
    {
        public ENUM_ROSpecStopTriggerType ROSpecStopTriggerType;
        public uint DurationTriggerValue;

        public PARAM_ROSpecStopTrigger() { typeID = 182; }
    }

    public class PARAM_ROBoundarySpec : Parameter
    {
        public PARAM_ROSpecStartTrigger ROSpecStartTrigger;
        public PARAM_ROSpecStopTrigger ROSpecStopTrigger;

        public PARAM_ROBoundarySpec() { typeID = 178; }
    }

    /// <summary>A reader operation spec; SpecParameter holds its AISpecs, RFSurveySpecs or custom specs in order.</summary>
    public class PARAM_ROSpec : Parameter
    {
        public uint ROSpecID;
        public byte Priority;
        public ENUM_ROSpecState CurrentState;
        public PARAM_ROBoundarySpec ROBoundarySpec;
        public readonly ParamArrayList SpecParameter = new ParamArrayList();

        public PARAM_ROSpec() { typeID = 177; }
    }

    public class MSG_GET_READER_CAPABILITIES : Message
    {
        public MSG_GET_READER_CAPABILITIES() { msgType = 1; }
    }

    public class MSG_GET_READER_CAPABILITIES_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus;
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

        public MSG_GET_READER_CAPABILITIES_RESPONSE() { msgType = 11; }
    }

    public class MSG_GET_READER_CONFIG : Message
    {
        public MSG_GET_READER_CONFIG() { msgType = 2; }
    }

    public class MSG_GET_READER_CONFIG_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus;
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

        public MSG_GET_READER_CONFIG_RESPONSE() { msgType = 12; }
    }

    public class MSG_ADD_ROSPEC : Message
    {
        public PARAM_ROSpec ROSpec;

        public MSG_ADD_ROSPEC() { msgType = 20; }
    }

    public class MSG_ADD_ROSPEC_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus;

        public MSG_ADD_ROSPEC_RESPONSE() { msgType = 30; }
    }

    public class MSG_DELETE_ROSPEC : Message
    {
        public uint ROSpecID;

        public MSG_DELETE_ROSPEC() { msgType = 21; }
    }

    public class MSG_DELETE_ROSPEC_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus;

        public MSG_DELETE_ROSPEC_RESPONSE() { msgType = 31; }
    }

    public class MSG_ENABLE_ROSPEC : Message
    {
        public uint ROSpecID;

        public MSG_ENABLE_ROSPEC() { msgType = 24; }
    }

    public class MSG_ENABLE_ROSPEC_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus;

        public MSG_ENABLE_ROSPEC_RESPONSE() { msgType = 34; }
    }

    public class MSG_DISABLE_ROSPEC : Message
    {
        public uint ROSpecID;

        public MSG_DISABLE_ROSPEC() { msgType = 25; }
    }

    public class MSG_DISABLE_ROSPEC_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus;

        public MSG_DISABLE_ROSPEC_RESPONSE() { msgType = 35; }
    }

    public class MSG_GET_ROSPECS : Message
    {
        public MSG_GET_ROSPECS() { msgType = 26; }
    }

    public class MSG_GET_ROSPECS_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus;
        /// <summary>The reader's ROSpecs; null when it has none.</summary>
        public PARAM_ROSpec[] ROSpec;

        public MSG_GET_ROSPECS_RESPONSE() { msgType = 36; }
    }

    /// <summary>The reader's answer to a message it cannot handle.</summary>
    public class MSG_ERROR_MESSAGE : Message
    {
        public PARAM_LLRPStatus LLRPStatus;

        public MSG_ERROR_MESSAGE() { msgType = 100; }

        public override string ToString()
        {
            return "<ERROR_MESSAGE MessageID=\"" + MSG_ID + "\">\r\n" + Util.Indent(LLRPStatus?.ToString()) + "</ERROR_MESSAGE>";
        }
    }
}
