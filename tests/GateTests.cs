/*
 * Checks that FLibProvider and FLibLicense fail on bad input. The provider throws
 * DllNotFoundException for the hash "0" with either constructor. A licence instead reports failure
 * through IsValid, ErrorCode and Exception.
 */
using System;
using System.IO;
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    public class GateTests
    {
        [Fact]
        public void ProviderRefusesAWrongHash()
        {
            Assert.Throws<DllNotFoundException>(() => new FLibProvider("0"));
            Assert.Throws<DllNotFoundException>(() => new FLibProvider("0", "Application"));
        }

        [Fact]
        public void LicenceIsRefusedWithoutAValidFile()
        {
            var folder = FLibHelper.GetCurrentDirectory();
            // With no file for this name the code is LicenseNotFound; the broken case below names
            // its file after the second argument plus .lic, in the library folder.
            var missing = new FLibLicense(Guid.NewGuid(), "FuncLibTestMissing");
            Assert.False(missing.IsValid);
            Assert.Equal(FLibLicenseErrorCodes.LicenseNotFound, missing.ErrorCode);

            var file = Path.Combine(folder, "FuncLibTestBroken.lic");
            File.WriteAllText(file, "this is not a licence");
            try
            {
                var broken = new FLibLicense(Guid.NewGuid(), "FuncLibTestBroken");
                Assert.False(broken.IsValid);
                // The file is found but cannot be loaded, so the code is UnknownError and the
                // exception is kept.
                Assert.Equal(FLibLicenseErrorCodes.UnknownError, broken.ErrorCode);
                Assert.NotNull(broken.Exception);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
