/*
 * Starts the WinForms application from an Autofac container. Main resolves the main form, runs it
 * until it closes, and then disposes the container, which disposes the instances it created.
 * BuildContainer also hands the main connector to BackupDbConnector's static source once the
 * container is built.
 */
using System;
using System.Windows.Forms;
using Autofac;
using VELVORA.Core.Contracts;
using VELVORA.Core.Contracts.Controller;
using VELVORA.Core.Contracts.Data;
using VELVORA.Core.Contracts.Services;
using VELVORA.Core.Data;
using VELVORA.Core.Forms;
using VELVORA.Core.Forms.Views;
using VELVORA.DBAdmin.Contracts;
using VELVORA.DBAdmin.Controller;
using VELVORA.DBAdmin.Data;
using VELVORA.DBAdmin.Forms;
using VELVORA.DBAdmin.IO;
using VELVORA.GEObüro.Editors;

namespace VELVORA.DBAdmin
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            using (var container = BuildContainer())
            {
                Application.Run(container.Resolve<MainForm>());
            }
        }

        /// <summary>
        /// Every class of the program is resolvable as itself; the services are registered below,
        /// the window, its view model, the controller, the UDL selection and the connector once per
        /// program.
        /// </summary>
        public static IContainer BuildContainer()
        {
            var builder = new ContainerBuilder();
            // A later registration of the same type overrides this one, since in Autofac the last
            // registration wins. Those types therefore get the interfaces and lifetimes given
            // below.
            builder.RegisterAssemblyTypes(typeof(Program).Assembly).Where(t => t.Namespace?.StartsWith("VELVORA") == true).AsSelf();
            builder.RegisterType<UdlDbConnector>().As<IDbConnector>().SingleInstance();
            // This is one registration with two services, so MainForm and ITrigger<object> resolve
            // to the same window.
            builder.RegisterType<MainForm>().AsSelf().As<ITrigger<object>>().SingleInstance();
            builder.RegisterType<MainViewModel>().As<IMainViewModel>().As<ITrigger<string>>().SingleInstance();
            builder.RegisterType<MainController>().As<IMainController>().SingleInstance();
            builder.RegisterType<UdlSelector>().SingleInstance();
            builder.RegisterType<WaitView>().As<IWaitController>().SingleInstance();
            builder.RegisterType<ExceptionHandler>().As<IExceptionHandler>();
            builder.Register(c => new UserCommunicator(null)).As<IUserCommunicator>();
            builder.RegisterType<FileService>().As<IFileService>();
            builder.RegisterType<RestoreTableData>().As<IRestoreTableData>();
            builder.RegisterType<ConnectionTableView>().As<IConnectionTableView>();
            // The order list is read from the backup database chosen on the Wiederherstellen tab.
            builder.Register(c => new BackupDbConnector { UDLFile = BackupDbConnector.SourceConnector.UDLFile });
            builder.Register(c => new RepositoryAdapter(c.Resolve<BackupDbConnector>()));
            var container = builder.Build();
            // This must run before anything resolves BackupDbConnector or RepositoryAdapter, since
            // their registrations read this static.
            BackupDbConnector.SourceConnector = container.Resolve<IDbConnector>();
            return container;
        }
    }
}
