/*
 * Drives the gold and core target factories as a router would, with descriptors built from XML
 * fragments, and checks what the created SampleTarget holds. The static constructor registers
 * alice before any test, because the security service copies its users into a cache on first read,
 * and later SetUser calls stay unseen until a refresh. Tests share suite objects and the user
 * cache, so their order can matter.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using Xunit;
using Sage.Messaging;
using Sage.Business.Security;
using Sage.GoldInterop.Example;
using Interop.tsGoldSuiteManager;
using Interop.tsFactoryManager;
using Interop.tsDataConnection;

namespace Sage.GoldInterop.Tests
{
	/// <summary>
	/// Creates targets through the factories as the router does; the suite manager is one per process,
	/// so these run one after another
	/// </summary>
	public class TargetFactoryTests
	{
		private const string Licence = "<LibraryLicense Name=\"TestLib\" ID=\"TestKey\" />";
		/// <summary>
		/// Plain credentials that match the user registered in the static constructor.
		/// </summary>
		private const string Login = "<Security UID=\"alice\" Password=\"secret\" />";

		static TargetFactoryTests()
		{
			SecurityServices.SetUser("alice", "secret");
		}

		private static string Descriptor(string body)
		{
			return "<MessageTypeDescriptor>" + body + "</MessageTypeDescriptor>";
		}

		private static string Connection(string url)
		{
			return "<DataConnection URL=\"" + url + "\" />";
		}

		/// <summary>
		/// Creates through the gold factory with a local catalog entry and no message data.
		/// </summary>
		private static SampleTarget Gold(string body)
		{
			return (SampleTarget)new TSGoldTargetFactory().Create(Program.CatalogTarget(null), Descriptor(body), null);
		}

		/// <summary>
		/// Core connections derive from DataConnectionClass, so this cast also works for them.
		/// </summary>
		private static bool Connected(SampleTarget target)
		{
			return ((DataConnectionClass)target.DataConnection).Connected;
		}

		#region Jobs
		[Fact]
		public void GoldFactoryHandsLocalTargetTheSuiteObjects()
		{
			SampleTarget target = Gold(Connection("gold://jobs") + Licence + Login);

			Assert.Equal("gold://jobs", target.DataConnection.ConnectionString);
			Assert.True(Connected(target));
			Assert.IsType<SuiteManagerClass>(target.ObjectFactory);
			Assert.IsType<FactoryManagerClass>(target.FactoryManager);
			Assert.NotNull(target.SecurityManager);

			// disposing one factory leaves the shared suite objects to the others
			new TSGoldTargetFactory().Dispose();
			// The new target is expected to get the very same suite manager instance.
			Assert.Same(target.ObjectFactory, Gold(Connection("gold://jobs") + Licence + Login).ObjectFactory);
		}

		[Fact]
		public void CoreFactoryHandsLocalTargetACoreConnectionWithoutSecurity()
		{
			SampleTarget target = (SampleTarget)new TSCoreTargetFactory().Create(
				Program.CatalogTarget(null), Descriptor(Connection("core://jobs") + Licence), null);

			Assert.IsType<CoreDataConnectionClass>(target.DataConnection);
			Assert.Equal("core://jobs", target.DataConnection.ConnectionString);
			Assert.True(Connected(target));
			Assert.Null(target.SecurityManager);
		}

		[Fact]
		public void RemoteTargetAnswersThroughItsProxy()
		{
			// Port 0 lets the system pick a free port; the listener is stopped so Serve can bind
			// that port.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			string uri = "tcp://127.0.0.1:" + port + "/GoldTarget";
			Program.Serve(uri);

			SampleTarget target = (SampleTarget)new TSGoldTargetFactory().Create(
				Program.CatalogTarget(uri), Descriptor(Connection("gold://remote") + Licence + Login), null);

			// The target is a proxy, so each property read below goes over TCP to the served
			// singleton.
			Assert.True(RemotingServices.IsTransparentProxy(target));
			Assert.Equal("gold://remote", target.DataConnection.ConnectionString);
			Assert.NotNull(target.ObjectFactory);
			Assert.NotNull(target.FactoryManager);
			Assert.NotNull(target.SecurityManager);
		}
		#endregion

		#region Licence
		[Fact]
		public void DescriptorWithoutLicenceIsRefused()
		{
			// With neither a licence nor a DevID, the factory is expected to refuse the
			// descriptor.
			MessageTargetInvokeException e = Assert.Throws<MessageTargetInvokeException>(() => Gold(Login));
			Assert.Equal("You must provide a valid library name and ID if you do not provide a DevId", e.Message);
		}

		[Fact]
		public void DevIDIsSetAsTheDeveloperID()
		{
			SampleTarget target = Gold("<DevID>DEV-42</DevID>" + Login);

			Assert.Equal("DEV-42", ((SuiteManagerClass)target.ObjectFactory).DeveloperID);
		}

		[Fact]
		public void LibraryKeyIsRemovedAfterCreateAndAfterFailure()
		{
			SuiteManagerClass suite = (SuiteManagerClass)Gold(Licence + Login).ObjectFactory;
			Assert.False(suite.LibraryKeys.Contains("TestLib"));
			// Only the descriptor's library key is expected to be removed; the suite's own key
			// stays.
			Assert.True(suite.LibraryKeys.Contains("TSGoldSuite"));

			// A failed login must still remove the library key.
			Assert.Throws<ApplicationException>(() => Gold(Licence + "<Security UID=\"alice\" Password=\"wrong\" />"));
			Assert.False(suite.LibraryKeys.Contains("TestLib"));
		}
		#endregion

		#region Security
		[Fact]
		public void EnabledSecurityNeedsSecurityElement()
		{
			// Alice exists, so security counts as enabled, and a descriptor without a Security
			// element is expected to fail.
			ArgumentException e = Assert.Throws<ArgumentException>(() => Gold(Licence));
			Assert.StartsWith("Security is enabled in the suite.", e.Message);
		}

		[Fact]
		public void WrongCredentialsFailLogin()
		{
			ApplicationException password = Assert.Throws<ApplicationException>(
				() => Gold(Licence + "<Security UID=\"alice\" Password=\"wrong\" />"));
			ApplicationException user = Assert.Throws<ApplicationException>(
				() => Gold(Licence + "<Security UID=\"nobody\" Password=\"secret\" />"));

			Assert.Equal("Logging failed:  Invalid Password", password.Message);
			Assert.Equal("Logging failed:  Invalid UserID", user.Message);
		}

		[Fact]
		public void EncryptedCredentialsAreUsedAsTheyAre()
		{
			// With Encrypted set, the values are expected to reach the login as given, already in
			// encoded form.
			SampleTarget target = Gold(Licence + "<Security UID=\"YWxpY2U=\" Password=\"c2VjcmV0\" Encrypted=\"true\" />");

			Assert.NotNull(target.SecurityManager);
		}

		[Fact]
		public void RefreshCacheReadsChangedPassword()
		{
			// Bob is added after the cache may already be loaded, so the first call refreshes it;
			// after the change to two, the cache still holds one and login fails until another
			// RefreshCache.
			SecurityServices.SetUser("bob", "one");
			Gold(Licence + "<Security UID=\"bob\" Password=\"one\" RefreshCache=\"true\" />");
			SecurityServices.SetUser("bob", "two");

			Assert.Throws<ApplicationException>(() => Gold(Licence + "<Security UID=\"bob\" Password=\"two\" />"));
			Gold(Licence + "<Security UID=\"bob\" Password=\"two\" RefreshCache=\"true\" />");
		}
		#endregion

		#region Data connection
		[Fact]
		public void DataConnectionFollowsTheDescriptor()
		{
			SampleTarget first = Gold(Connection("gold://a") + Licence + Login);
			SampleTarget same = Gold(Connection("gold://a") + Licence + Login);
			SampleTarget other = Gold(Connection("gold://b") + Licence + Login);

			// The same URL reuses the connection object; a different URL gets a new one.
			Assert.Same(first.DataConnection, same.DataConnection);
			Assert.True(Connected(same));
			Assert.NotSame(first.DataConnection, other.DataConnection);
			Assert.Equal("gold://b", other.DataConnection.ConnectionString);

			Gold(Licence + Login);
			Assert.False(Connected(other));
		}
		#endregion
	}
}
