/*
 * Round-trips vendor extension parameters through the LLRP toolkit's binary and XML codecs and
 * checks the exact bytes the encoder writes. Encode fills a growing bit array, Bytes packs the
 * result highest bit first for byte comparison, and Decode hands bits to the custom-parameter
 * factory and requires the whole input to be consumed. The constructor installs the extension
 * again for each test, because xUnit builds a new instance per test, so that the factory
 * recognises the vendor's subtypes.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;
using Org.LLRP.LTK.LLRPV1.EvreviaInt;
using Xunit;

namespace BrasaZa.Tests.Llrp
{
    public class EvreviaIntCodecTests
    {
        public EvreviaIntCodecTests()
        {
            EvreviaInt_Installer.Install();
        }

        /// <summary>
        /// The copy is sized by bArr.Length, not the 1000-bit starting capacity; the byte
        /// assertions below expect that length to be the encoded size.
        /// </summary>
        private static BitArray Encode(IParameter param)
        {
            var bArr = new AutoGrowingBitArray(1000);
            param.AppendToBitArray(bArr);
            var bits = new bool[bArr.Length];
            bArr.CopyTo(bits, 0);
            return new BitArray(bits);
        }

        private static byte[] Bytes(BitArray bits)
        {
            var bytes = new byte[bits.Length / 8];
            // Bit i goes to byte i / 8 under mask 0x80 >> (i % 8), first bit highest: bits 0 and 9
            // set give bytes 0x80, 0x40. The integer division drops a trailing partial byte.
            for (int i = 0; i < bits.Length; i++) if (bits[i]) bytes[i / 8] |= (byte)(0x80 >> (i % 8));
            return bytes;
        }

        private static ICustom_Parameter Decode(BitArray bits)
        {
            int cursor = 0;
            var param = CustomParamDecodeFactory.DecodeCustomParameter(ref bits, ref cursor, bits.Length);
            // A decoder that stops short of the last bit, or reads past it, fails here.
            Assert.Equal(bits.Length, cursor);
            return param;
        }

        [Fact]
        public void ContinuousTxSpec_EncodesToLlrpBinaryAndXml_AndDecodesBackEqual()
        {
            var spec = new PARAM_ImpinjTestContinuousTxSpec
            {
                ContinuousTxMode = ENUM_ImpinjContinuousTxMode.Random_Modulated_Data,
                InternalReaderMode = 1002, AntennaID = 5, ChannelIndex = 12, TransmitPowerIndex = 81,
            };

            // Length 21 is the 4-byte TLV header, 4-byte vendor, 4-byte subtype, 1 mode byte and
            // four 2-byte fields; 1002 becomes 0x03EA and 81 becomes 0x0051.
            var bits = Encode(spec);
            // TLV type 1023, length 21, vendor 25882, subtype 1004, mode (8 bits), four 16-bit fields
            Assert.Equal(new byte[] { 0x03, 0xFF, 0x00, 0x15, 0x00, 0x00, 0x65, 0x1A, 0x00, 0x00, 0x03, 0xEC,
                0x01, 0x03, 0xEA, 0x00, 0x05, 0x00, 0x0C, 0x00, 0x51 }, Bytes(bits));
            var fromBinary = Assert.IsType<PARAM_ImpinjTestContinuousTxSpec>(Decode(bits));

            var doc = new XmlDocument();
            // ToString gives the parameter as XML, and its root element feeds the factory's XML
            // path.
            doc.LoadXml(spec.ToString());
            var fromXml = Assert.IsType<PARAM_ImpinjTestContinuousTxSpec>(CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter(doc.DocumentElement));

            foreach (var decoded in new[] { fromBinary, fromXml })
            {
                Assert.Equal((spec.ContinuousTxMode, spec.InternalReaderMode, spec.AntennaID, spec.ChannelIndex, spec.TransmitPowerIndex),
                    (decoded.ContinuousTxMode, decoded.InternalReaderMode, decoded.AntennaID, decoded.ChannelIndex, decoded.TransmitPowerIndex));
            }
        }

        [Fact]
        public void UnknownCustomParameters_InsideAnExtensionParameter_DecodeAsPlainCustom()
        {
            var spec = new PARAM_ImpinjTestContinuousTxSpec { AntennaID = 2 };
            var unknownVendor = new PARAM_Custom { VendorIdentifier = 99, ParameterSubtype = 7 };
            unknownVendor.Data.AddRange(new byte[] { 1, 2, 3 });
            // One parameter comes from an unknown vendor and one from the known vendor with an
            // unclaimed subtype; both must survive inside the extension parameter.
            spec.AddCustomParameter(unknownVendor);
            spec.AddCustomParameter(new PARAM_Custom { VendorIdentifier = 25882, ParameterSubtype = 9999 });

            var decoded = (PARAM_ImpinjTestContinuousTxSpec)Decode(Encode(spec));

            Assert.Equal(2, decoded.Custom.Length);
            var first = Assert.IsType<PARAM_Custom>(decoded.Custom[0]);
            Assert.Equal((99u, 7u), (first.VendorIdentifier, first.ParameterSubtype));
            Assert.Equal(new byte[] { 1, 2, 3 }, first.Data.ToArray());
            Assert.Equal(9999u, Assert.IsType<PARAM_Custom>(decoded.Custom[1]).ParameterSubtype);
        }

        [Fact]
        public void TestReadResponse_DecodesFromHandBuiltLlrpBytes()
        {
            // TLV type 1023, length 20, vendor 25882, subtype 1001, RspStatus 0, NtfStatus 2, 2 words 0x1234 0xABCD
            var bytes = new byte[] { 0x03, 0xFF, 0x00, 0x14, 0x00, 0x00, 0x65, 0x1A, 0x00, 0x00, 0x03, 0xE9,
                0x00, 0x02, 0x00, 0x02, 0x12, 0x34, 0xAB, 0xCD };
            // Unpacks each byte highest bit first, the inverse of Bytes.
            var bits = new BitArray(bytes.SelectMany(b => Enumerable.Range(0, 8).Select(i => (b & (0x80 >> i)) != 0)).ToArray());

            var rsp = Assert.IsType<PARAM_ImpinjTestReadRsp>(Decode(bits));

            Assert.Equal((byte)0, rsp.RspStatus);
            Assert.Equal((byte)2, rsp.NtfStatus);
            Assert.Equal(new ushort[] { 0x1234, 0xABCD }, rsp.Data.ToArray());
        }

        [Theory]
        [InlineData(typeof(PARAM_ImpinjTestWrite32Cmd))]
        [InlineData(typeof(PARAM_ImpinjForkliftReadRsp))]
        public void TrailingBytesThatAreNoCustomParameter_EndTheDecode(Type type)
        {
            var bytes = Bytes(Encode((IParameter)Activator.CreateInstance(type))).Concat(new byte[4]).ToArray();
            // Byte 3 is the low byte of the TLV's 16-bit length field.
            bytes[3] += 4; // the length now covers four zero bytes after the fields
            var bits = new BitArray(bytes.SelectMany(b => Enumerable.Range(0, 8).Select(i => (b & (0x80 >> i)) != 0)).ToArray());
            int cursor = 0;

            // Running on a task means a decoder looping on the zero bytes fails the Wait below
            // instead of stalling the test run.
            var decode = Task.Run(() => CustomParamDecodeFactory.DecodeCustomParameter(ref bits, ref cursor, bits.Length));

            Assert.True(decode.Wait(5000), "decoding hangs");
            Assert.IsType(type, decode.Result);
            // The cursor stops 32 bits short, before the zero bytes, so the parameter ends there
            // without consuming them.
            Assert.Equal(bits.Length - 32, cursor);
        }

        [Fact]
        public void MessageId_Above16Bits_SurvivesXmlRoundTrip()
        {
            var msg = new MSG_IMPINJ_SET_ALGO_PARAMS_RESPONSE { MSG_ID = 70000 };

            // 70000 is above 65535, so the ID survives only if the XML path keeps more than 16
            // bits.
            Assert.Equal(70000u, MSG_IMPINJ_SET_ALGO_PARAMS_RESPONSE.FromString(msg.ToString()).MSG_ID);
        }
    }
}
