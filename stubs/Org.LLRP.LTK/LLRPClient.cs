// Stand-in for the LLRP toolkit's LLRPClient: the request/response calls the program makes. The connection to a
// reader is the one virtual method Transact; a reader stand-in derives from LLRPClient and answers there.
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1
{
    public class LLRPClient
    {
        public MSG_GET_READER_CAPABILITIES_RESPONSE GET_READER_CAPABILITIES(MSG_GET_READER_CAPABILITIES msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
        {
            return Transact<MSG_GET_READER_CAPABILITIES_RESPONSE>(msg, out msg_err, time_out);
        }

        public MSG_GET_READER_CONFIG_RESPONSE GET_READER_CONFIG(MSG_GET_READER_CONFIG msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
        {
            return Transact<MSG_GET_READER_CONFIG_RESPONSE>(msg, out msg_err, time_out);
        }

        public MSG_ADD_ROSPEC_RESPONSE ADD_ROSPEC(MSG_ADD_ROSPEC msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
        {
            return Transact<MSG_ADD_ROSPEC_RESPONSE>(msg, out msg_err, time_out);
        }

        public MSG_GET_ROSPECS_RESPONSE GET_ROSPECS(MSG_GET_ROSPECS msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
        {
            return Transact<MSG_GET_ROSPECS_RESPONSE>(msg, out msg_err, time_out);
        }

        public MSG_DELETE_ROSPEC_RESPONSE DELETE_ROSPEC(MSG_DELETE_ROSPEC msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
        {
            return Transact<MSG_DELETE_ROSPEC_RESPONSE>(msg, out msg_err, time_out);
        }

        public MSG_ENABLE_ROSPEC_RESPONSE ENABLE_ROSPEC(MSG_ENABLE_ROSPEC msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
        {
            return Transact<MSG_ENABLE_ROSPEC_RESPONSE>(msg, out msg_err, time_out);
        }

        public MSG_DISABLE_ROSPEC_RESPONSE DISABLE_ROSPEC(MSG_DISABLE_ROSPEC msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
        {
            return Transact<MSG_DISABLE_ROSPEC_RESPONSE>(msg, out msg_err, time_out);
        }

        /// <summary>
        /// Sends one message to the reader and returns its answer: the response message, a MSG_ERROR_MESSAGE when the
        /// reader refuses the message, or null when no answer comes within <paramref name="time_out"/> ms. With no
        /// reader behind this client, nothing answers.
        /// </summary>
        protected virtual Message Transact(Message msg, int time_out)
        {
            return null;
        }

        private T Transact<T>(Message msg, out MSG_ERROR_MESSAGE msg_err, int time_out) where T : Message
        {
            Message answer = Transact(msg, time_out);
            msg_err = answer as MSG_ERROR_MESSAGE;
            return answer as T;
        }
    }
}
