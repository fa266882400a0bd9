/*
 * Checks that BaseService answers over net.tcp when hosted with VelmeNex.exe.config in a second
 * application domain. A proxy to VelmeNexHost opens the ServiceHost in that domain and returns its
 * endpoint address. A client channel then saves a QYXX record, logs in and asks for the signed-in
 * user. The PortalFixture is created inside the test and disposed around the whole exchange.
 */
using System;
using System.IO;
using System.ServiceModel;
using Entity;
using InternalServiceManager.Interface;
using InternalServiceManager.Service;
using RALNEZO.AppLib.Utility;
using RALNEZO.AppLib.WCF.ContextPropagation;
using Xunit;
using AppContext = RALNEZO.AppLib.WCF.ContextPropagation.AppContext;

namespace PeldaLin.Tests
{
    /// <summary>
    /// Opens BaseService the way VelmeNex's App does, in an application domain that runs with
    /// VelmeNex.exe.config (its endpoint, binding and connection string). The App class itself
    /// is WPF and does not load under Mono.
    /// </summary>
    public class VelmeNexHost : MarshalByRefObject
    {
        /// <summary>
        /// Lives in the second domain; Open must run before Close.
        /// </summary>
        private ServiceHost host;

        public string Open()
        {
            TellafenTests.OnOwnThread(() =>
            {
                host = new ServiceHost(typeof(BaseService));
                host.Open();
            });
            // Returns the address of the first endpoint the loaded config declares.
            return host.Description.Endpoints[0].Address.Uri.ToString();
        }

        public void Close()
        {
            TellafenTests.OnOwnThread(host.Close);
        }
    }

    public class VelmeNexTests
    {
        [Fact]
        public void HostFromVelmeNexConfigServesLoginAndTheSignedInUser()
        {
            using (PortalFixture portal = new PortalFixture())
            {
                AppDomainSetup setup = new AppDomainSetup();
                setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
                setup.ConfigurationFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VelmeNex.exe.config");
                AppDomain domain = AppDomain.CreateDomain("VelmeNex", null, setup);
                // Copies the test domain's DataDirectory, so a |DataDirectory| connection string
                // in that config resolves to the same folder.
                domain.SetData("DataDirectory", AppDomain.CurrentDomain.GetData("DataDirectory"));
                // CreateInstanceAndUnwrap returns a proxy because VelmeNexHost derives from
                // MarshalByRefObject. As a result, Open and Close run in the VelmeNex domain under
                // its config.
                VelmeNexHost host = (VelmeNexHost)domain.CreateInstanceAndUnwrap(typeof(VelmeNexHost).Assembly.FullName, typeof(VelmeNexHost).FullName);
                string address = host.Open();
                try
                {
                    // Must equal the endpoint in VelmeNex.exe.config, and the client below dials
                    // this same address.
                    Assert.Equal("net.tcp://127.0.0.1:18100/BaseService", address);
                    TellafenTests.OnOwnThread(() =>
                    {
                        // The client binding is built in code with security off, rather than read
                        // from a config.
                        ChannelFactory<IBaseService> factory = new ChannelFactory<IBaseService>(new NetTcpBinding(SecurityMode.None), address);
                        factory.Endpoint.Behaviors.Add(new ContextPropagationBehavior());
                        IBaseService bs = factory.CreateChannel();
                        try
                        {
                            // SaveQyxx runs first so that GetQyxx returns the record carrying
                            // PortalFixture.Qyh. The same value is Login's first argument.
                            Assert.True(bs.SaveQyxx(new QYXX { QYH = PortalFixture.Qyh, QYMC = "示例科技有限公司" }));
                            Assert.Equal(PortalFixture.Qyh, bs.GetQyxx().QYH);
                            LoginInfo info = bs.Login(PortalFixture.Qyh, "admin", "admin123");
                            Assert.True(info.Success);
                            Assert.True(info.Online);

                            // The token is the MD5 of the user name followed by the password, the
                            // same credentials Login used. GetCurrentUser is expected to map it
                            // back to admin.
                            AppContext.Current["UserToken"] = Cryptograph.GetMD5("admin" + "admin123");
                            Assert.Equal("admin", bs.GetCurrentUser().UserName);
                        }
                        finally
                        {
                            // Clears the token so it does not linger in AppContext.Current. Abort
                            // then tears down the channel and factory without a closing exchange.
                            AppContext.Current.Remove("UserToken");
                            ((ICommunicationObject)bs).Abort();
                            factory.Abort();
                        }
                    });
                }
                finally
                {
                    // The domain is not unloaded: under Mono unloading it after WCF has run there
                    // now and then crashes the test host later in the run.
                    host.Close();
                }
            }
        }
    }
}
