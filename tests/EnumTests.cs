/*
 * Checks FLibEnums against the library's service, start-mode, error, logging, WinRM and shutdown
 * enums, plus a private flags enum. One test maps values to their description text and back again.
 * Another turns values into ints, strings, comma lists and event ids. The third sets, tests and
 * clears flags through ref parameters on a local variable.
 */
using System;
using System.Linq;
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    public class EnumTests
    {
        /// <summary>
        /// Powers of two, so each flag is one bit; None is zero, the empty mask checked below.
        /// </summary>
        [Flags]
        private enum Access { None = 0, Read = 1, Write = 2, Delete = 4 }

        [Fact]
        public void DescriptionsAndValuesAreLookedUpByText()
        {
            Assert.Equal("Stop Pending", FLibEnums.GetEnumDescription(FLibServiceStates.StopPending));
            Assert.Equal("Running", FLibEnums.GetEnumDescription(FLibServiceStates.Running));
            // 99 is not a member, so the lookup gives an empty string instead of throwing.
            Assert.Equal(string.Empty, FLibEnums.GetEnumDescription((FLibServiceStates)99));
            Assert.Equal("On Demand", FLibEnums.GetEnumDescription(typeof(FLibServiceStartModes), "Manual"));
            Assert.Equal(string.Empty, FLibEnums.GetEnumDescription(typeof(FLibServiceStartModes), "Sometimes"));
            Assert.Equal(FLibServiceStates.StopPending, FLibEnums.GetEnumValue(typeof(FLibServiceStates), "Stop Pending"));
            Assert.Equal(FLibServiceStates.Paused, FLibEnums.GetEnumValue(typeof(FLibServiceStates), "Paused"));
            // No member is described as "Gone", so the text itself comes back.
            Assert.Equal("Gone", FLibEnums.GetEnumValue(typeof(FLibServiceStates), "Gone"));
            Assert.Equal(FLibServiceStartModes.Auto, FLibEnums.GetEnumByName(typeof(FLibServiceStartModes), "Auto"));
            // Matching is by member name: "Auto" yields the value, while its description
            // "Automatic" is returned unchanged.
            Assert.Equal("Automatic", FLibEnums.GetEnumByName(typeof(FLibServiceStartModes), "Automatic"));
            Assert.Equal(new[] { "Automatic", "On Demand" }, FLibEnums.GetEnumDescriptions(typeof(FLibServiceStartModes)).ToArray());
        }

        [Fact]
        public void EnumsBecomeIntsAndLists()
        {
            Assert.Equal(2, FLibEnums.ToInt(FLibErrorLevels.Error));
            Assert.Equal("3", FLibEnums.ToString(FLibLoggingLevels.Full));
            Assert.Equal("http,https", FLibEnums.ToConcatenatedString(typeof(FLibWinRMProtocols), false));
            // The flag picks numbers over text: true gives the underlying values, false gives
            // "http,https".
            Assert.Equal("0,1,2", FLibEnums.ToConcatenatedString(typeof(ShutdownTypes), true));
            // 0x40000005 and 0xC0000005 differ only in their top bits, and both give 5.
            Assert.Equal(5, FLibEnums.GetEventID(0x40000005));
            // An error's instance id read as a signed 32-bit value: 0xC0000005.
            Assert.Equal(5, FLibEnums.GetEventID(unchecked((int)0xC0000005)));
            Assert.Equal(5, FLibHelper.GetEventID(0x40000005));
        }

        [Fact]
        public void FlagsAreSetTestedAndUnset()
        {
            var access = Access.Read;
            FLibEnums.Set(ref access, Access.Write);
            Assert.Equal(Access.Read | Access.Write, access);
            Assert.True(FLibEnums.IsSet(access, Access.Write));
            // True because Write is set, even though Delete is not: one shared bit is enough.
            Assert.True(FLibEnums.IsSet(access, Access.Write | Access.Delete));
            Assert.False(FLibEnums.IsSet(access, Access.Delete));
            // Zero shares no bit with anything, so the empty mask reads as not set.
            Assert.False(FLibEnums.IsSet(access, Access.None));
            FLibEnums.Unset(ref access, Access.Read);
            Assert.Equal(Access.Write, access);
        }
    }
}
