/*
 * Checks that FLibStringTransformer encrypts text reversibly across instances and refuses use
 * after Dispose, and that FLibDateTimeAccessToken accepts only fresh, well-formed tokens.
 */
using System;
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    public class StringTransformerTests
    {
        [Fact]
        public void TextIsEncryptedAndDecrypted()
        {
            using (var transformer = new FLibStringTransformer())
            {
                string secret = transformer.Encrypt("Passw0rd! ÄÖÜ");
                Assert.NotEqual("Passw0rd! ÄÖÜ", secret);
                Assert.Equal("Passw0rd! ÄÖÜ", transformer.Decrypt(secret));
                // A new instance decrypts it too, so the result does not depend on the instance
                // that encrypted it.
                Assert.Equal("Passw0rd! ÄÖÜ", new FLibStringTransformer().Decrypt(secret));
                transformer.Dispose();
                Assert.Throws<ObjectDisposedException>(() => transformer.Encrypt("x"));
            }
        }

        [Fact]
        public void AccessTokensExpire()
        {
            Assert.True(FLibDateTimeAccessToken.IsValid(FLibDateTimeAccessToken.Get()));

            // A token built by hand from a UTC time 11 minutes ago is too old for the default
            // check but valid with a 3600-second limit.
            var old = new FLibStringTransformer().Encrypt(FLibSerialization.SerializeToString(DateTime.UtcNow.AddMinutes(-11)));
            Assert.False(FLibDateTimeAccessToken.IsValid(old));
            Assert.True(FLibDateTimeAccessToken.IsValid(old, 3600));

            Assert.False(FLibDateTimeAccessToken.IsValid("broken token"));
            // Unreadable or null tokens give false instead of throwing.
            Assert.False(FLibDateTimeAccessToken.IsValid(null));
        }
    }
}
