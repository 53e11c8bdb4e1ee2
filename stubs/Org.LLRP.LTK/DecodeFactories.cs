// Stand-in for the LLRP toolkit's custom parameter and message decode factories: vendor extension assemblies register
// their classes, and custom parameters are decoded to the registered class or, when none matches, to a plain
// PARAM_Custom. Written from the callers in this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1
{
    public class CustomParamDecodeFactory
    {
        private delegate PARAM_Custom BinaryDecoder(ref BitArray bit_array, ref int cursor, int length);

        private static readonly object sync = new object();
        private static readonly Dictionary<(uint, uint), BinaryDecoder> binaryDecoders = new Dictionary<(uint, uint), BinaryDecoder>();
        private static readonly Dictionary<string, Func<XmlNode, PARAM_Custom>> xmlDecoders = new Dictionary<string, Func<XmlNode, PARAM_Custom>>();

        /// <summary>
        /// Registers every custom parameter class of the assembly: its binary decoder under the vendor identifier and
        /// subtype a new instance carries, its XML decoder under its element name (the class name without "PARAM_").
        /// </summary>
        public static void LoadVendorExtensionAssembly(Assembly asm)
        {
            foreach (Type type in asm.GetTypes())
            {
                if (type.IsAbstract || !type.IsSubclassOf(typeof(PARAM_Custom)) || type.GetConstructor(Type.EmptyTypes) == null) continue;
                PARAM_Custom instance = (PARAM_Custom)Activator.CreateInstance(type);
                MethodInfo fromBits = type.GetMethod("FromBitArray", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
                MethodInfo fromXml = type.GetMethod("FromXmlNode", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
                lock (sync)
                {
                    if (fromBits != null)
                        binaryDecoders[(instance.VendorIdentifier, instance.ParameterSubtype)] = (BinaryDecoder)Delegate.CreateDelegate(typeof(BinaryDecoder), fromBits);
                    if (fromXml != null)
                        xmlDecoders[type.Name.StartsWith("PARAM_") ? type.Name.Substring(6) : type.Name] = (Func<XmlNode, PARAM_Custom>)Delegate.CreateDelegate(typeof(Func<XmlNode, PARAM_Custom>), fromXml);
                }
            }
        }

        /// <summary>
        /// Decodes the custom parameter at the cursor with the class registered for its vendor and subtype, or as a
        /// plain PARAM_Custom; null (cursor unchanged) when no custom parameter is there.
        /// </summary>
        public static ICustom_Parameter DecodeCustomParameter(ref BitArray bit_array, ref int cursor, int length)
        {
            if (cursor + 96 > length || bit_array[cursor]) return null;
            int at = cursor + 6;
            if (Util.CalculateVal(ref bit_array, ref at, 10) != 1023) return null;
            at += 16;
            uint vendor = (uint)Util.CalculateVal(ref bit_array, ref at, 32);
            uint subtype = (uint)Util.CalculateVal(ref bit_array, ref at, 32);
            BinaryDecoder decoder;
            lock (sync) binaryDecoders.TryGetValue((vendor, subtype), out decoder);
            PARAM_Custom param = decoder?.Invoke(ref bit_array, ref cursor, length);
            return param ?? PARAM_Custom.FromBitArray(ref bit_array, ref cursor, length);
        }

        /// <summary>Decodes an XML element by its name: a registered class, "Custom", or null for any other element.</summary>
        public static ICustom_Parameter DecodeXmlNodeToCustomParameter(XmlNode node)
        {
            if (node.LocalName == "Custom") return PARAM_Custom.FromXmlNode(node);
            Func<XmlNode, PARAM_Custom> decoder;
            lock (sync) xmlDecoders.TryGetValue(node.LocalName, out decoder);
            return decoder?.Invoke(node);
        }
    }

    public class CustomMsgDecodeFactory
    {
        private static readonly Dictionary<(uint, byte), Type> messageTypes = new Dictionary<(uint, byte), Type>();

        /// <summary>Registers the custom message classes of the assembly under their vendor identifier and subtype.</summary>
        public static void LoadVendorExtensionAssembly(Assembly asm)
        {
            foreach (Type type in asm.GetTypes())
            {
                if (type.IsAbstract || !type.IsSubclassOf(typeof(MSG_CUSTOM_MESSAGE)) || type.GetConstructor(Type.EmptyTypes) == null) continue;
                MSG_CUSTOM_MESSAGE instance = (MSG_CUSTOM_MESSAGE)Activator.CreateInstance(type);
                lock (messageTypes) messageTypes[(instance.VendorIdentifier, instance.MessageSubtype)] = type;
            }
        }
    }
}
