// Stand-in for FuncLib's hidden strings (UNCHAIN.Base48k / Base1k and the two obfuscated
// helpers). It is not a decoder: every hidden string is the empty string and the init call does
// nothing. The real texts are not part of this source; jobs whose output rests on them don't
// give that text here.
namespace UNCHAIN
{
    public static class Base48k
    {
        public const string A7f1675o = "";
        public const string BBk1FkFW = "";
        public const string BO0N_Hi = "";
        public const string Bin = "";
        public const string Local__0E98FEDC_EBA1_4709_AB7E_C5A57ABB4899z = "";
        public const string NjBkLj0j = "";
        public const string NjnOB = "";
        public const string NjnPu = "";
        public const string PDASW_byte = "";
        public const string PPPx0xPP = "";
        public const string P_PP0P00PP_xx0000x = "";
        public const string SHlKuUb3dKls = "";
        public const string SoftwareUxyWawW926t = "";
        public const string YSlkE = "";
        public const string YkjLp = "";
        public const string _1lO0loI1 = "";
        public const string _64_bit = "";
        public const string _E5LofRos = "";
        public const string _NTLMxExA = "";
        public const string j5f = "";
        public const string nDCnH = "";
        public const string o5au = "";
        public const string qYmqT8cpu8 = "";
        public const string w211999_19do = "";
        public const string w3I7d = "";
        public const string x010c0A09 = "";
        public const string x02000901 = "";
        public const string x02001801 = "";
        public const string x020c1801 = "";
        public const string x02800c08 = "";
        public const string x02801810 = "";
        public const string x030c0c27 = "";
        public const string x03801020x = "";
        public const string x041lAEdHAh = "";
        public const string x04a11801 = "";
        public const string x05401001 = "";
        public const string x05600f10 = "";
        public const string x06000c09 = "";
        public const string x06200a01 = "";
        public const string x07211801 = "";
        public const string x07499A0A = "";
        public const string x076f220A = "";
        public const string x09001001 = "";
        public const string x0a000c01 = "";
        public const string x0e181201 = "";
        public const string xO1bhFT1 = "";
    }

    public static class Base1k
    {
        public const string BINput = "";
        public const string BOuT = "";
        public const string BOutLBinputLBInput = "";
        public const string IIIInPUUTTTT = "";
        public const string INpuT = "";
        public const string Input_Inut = "";
        public const string _InPut_inpU_ = "";
        public const string _Input = "";
        public const string _lB_input_LB = "";
        public const string _lBin_output_LB = "";
        public const string lInput_inpUtL = "";
    }
}

namespace lCDAsW5mfE1qB1o2W5
{
    public static class nLvrU8AQJDKRRZAB7e
    {
        public static string VSb8aYHvXo(int id)
        {
            return string.Empty;
        }
    }
}

namespace JOoSTcUQYrhd3hbI7F
{
    public static class iehh7boeaNq3xAaFC6
    {
        public static void aeV3M12AB()
        {
        }
    }
}
