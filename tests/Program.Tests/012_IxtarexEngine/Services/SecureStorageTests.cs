/*
 * Saves, reads, deletes and rereads one key through SecureStorage, expecting NoError from both
 * writes and null for a deleted or never-saved key.
 */
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.Engine
{
	public class SecureStorageTests
	{
		public SecureStorageTests()
		{
			Stubs.NativeStandIn.Map(typeof(SecureStorage).Assembly);
		}

		[Fact]
		public void AValueSavedIsReadBackUntilDeleted()
		{
			Assert.Equal(StorageError.NoError, SecureStorage.SaveValue("token", "abc"));
			Assert.Equal("abc", SecureStorage.GetValue("token"));

			Assert.Equal(StorageError.NoError, SecureStorage.DeleteValue("token"));
			Assert.Null(SecureStorage.GetValue("token"));
			Assert.Null(SecureStorage.GetValue("never-saved"));
		}
	}
}
