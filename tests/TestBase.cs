/*
 * Shared setup for the window tests: a once-per-run fixture loads the program's log4net
 * configuration and makes its registry key. DriveTestBase gives each test a local Drive server on
 * a free port, a fresh token file, a cleared edit list and a Windows Forms synchronization
 * context. Tests call the window's async methods on the test thread and drive them with WaitFor or
 * Run, which pump the message loop so posted continuations and timers run. TearDown stops the
 * dialog answerer, disposes every open form and stops the server, in that order.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using Microsoft.Win32;
using NUnit.Framework;

// Every test that makes a control runs on the one STA thread, as the window's own thread does.
[assembly: Apartment(ApartmentState.STA)]

namespace GarvaNia.Tests
{
    /// <summary>
    /// Being a SetUpFixture in this namespace, its OneTimeSetUp runs once before any fixture here.
    /// </summary>
    [SetUpFixture]
    public class TestEnvironment
    {
        /// <summary>
        /// The folder holding the program's assembly, where the config, seed.json and
        /// testupdatefiles are looked up.
        /// </summary>
        public static readonly string BuildFolder = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);

        [OneTimeSetUp]
        public void ConfigureLikeTheStart()
        {
            // The program's own log4net configuration, and the key that the start makes.
            log4net.Config.XmlConfigurator.Configure(new FileInfo(Path.Combine(BuildFolder, "GarvaNia.exe.config")));
            Registry.CurrentUser.CreateSubKey("Software\\GarvaNia");
        }
    }

    /// <summary>
    /// Each test gets a fresh Drive stand-in server, seeded from stubs/DriveServer/seed.json, and
    /// a stored sign-in token. test.sh runs everything with HOME and XDG_DATA_HOME in a temp folder.
    /// </summary>
    public abstract class DriveTestBase
    {
        protected DriveServer.DriveServer Server;
        private Timer m_dialogTimer;

        protected static string TokenPath
        {
            get
            {
                // Falls back to HOME/.local/share when XDG_DATA_HOME is unset; with HOME also
                // unset, Path.Combine throws.
                string dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME") ??
                                  Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".local/share");
                return Path.Combine(dataHome, "google-filedatastore/GarvaNia/Google.Apis.Auth.OAuth2.Responses.TokenResponse-user");
            }
        }

        protected static string ErrorLogPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GarvaNia/Logs/error.log"); }
        }

        [SetUp]
        public void StartServer()
        {
            // Port 0 lets the system pick a free loopback port; the listener is stopped only to
            // free that port for the server.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            Server = new DriveServer.DriveServer(Path.Combine(TestEnvironment.BuildFolder, "seed.json"), Path.Combine(TestEnvironment.BuildFolder, "testupdatefiles"));
            Server.Start(port);
            // The server's base URL is published in the process environment under this name.
            Environment.SetEnvironmentVariable("GARVANIA_DRIVE_URL", "http://127.0.0.1:" + port + "/");
            WriteToken();
            // s_editingFiles is static, so records from an earlier test would otherwise remain.
            MainForm.s_editingFiles.Clear();
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // A message box that a test does not expect is closed, so that it fails rather than hangs.
            AnswerDialogs(DialogResult.OK);
        }

        [TearDown]
        public void StopServer()
        {
            // The answering timer goes first so it cannot tick against forms being disposed; the
            // open-forms list is copied because disposing a form removes it from
            // Application.OpenForms.
            AnswerDialogs(null);
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                form.Dispose();
            }
            Server.Stop();
        }

        protected static void WriteToken()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(TokenPath));
            // Issued is stamped with the current time, so together with the long expires_in the
            // token reads as newly issued.
            System.IO.File.WriteAllText(TokenPath, "{\"access_token\":\"test-access\",\"token_type\":\"Bearer\",\"expires_in\":31536000," +
                "\"refresh_token\":\"test-refresh\",\"Issued\":\"" + DateTime.Now.ToString("s") + "\",\"IssuedUtc\":\"" + DateTime.UtcNow.ToString("s") + "Z\"}");
        }

        /// <summary>
        /// Runs the window's message loop until the condition holds.
        /// </summary>
        protected static void WaitFor(Func<bool> condition, string what)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            // Application.DoEvents runs queued messages, timer ticks and continuations posted to
            // the synchronization context; without it an awaited call started on this thread would
            // never resume. After 30 seconds the test fails with the given description.
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    Assert.Fail("Timed out waiting for " + what);
                }
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        protected static T Run<T>(Task<T> task)
        {
            WaitFor(() => task.IsCompleted, "the task");
            // The task is already complete here, so GetResult does not block, and it rethrows the
            // task's own exception rather than an AggregateException.
            return task.GetAwaiter().GetResult();
        }

        protected static void Run(Task task)
        {
            WaitFor(() => task.IsCompleted, "the task");
            task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// From now on, every message box that opens is answered with the given result; null stops.
        /// </summary>
        protected void AnswerDialogs(DialogResult? answer)
        {
            if (m_dialogTimer != null)
            {
                m_dialogTimer.Dispose();
                m_dialogTimer = null;
            }
            if (answer == null)
            {
                return;
            }
            m_dialogTimer = new Timer { Interval = 100 };
            // Ticks arrive only while the message loop is pumped, every 100 ms; setting
            // DialogResult on each open message box closes it with that answer.
            m_dialogTimer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    box.DialogResult = answer.Value;
                }
            };
            m_dialogTimer.Start();
        }

        protected MainForm OpenSignedInForm()
        {
            var form = new MainForm();
            form.Show();
            WaitFor(() => form.fileListView.Items.Count > 0, "My Drive's list");
            return form;
        }

        protected static ListViewItem Item(MainForm form, string title)
        {
            // Returns null when no item has that title; every item's Tag must be a Drive File or
            // the cast throws.
            return form.fileListView.Items.Cast<ListViewItem>().FirstOrDefault(i => ((Google.Apis.Drive.v2.Data.File)i.Tag).Title == title);
        }

        protected static string[] Titles(MainForm form)
        {
            return form.fileListView.Items.Cast<ListViewItem>().Select(i => ((Google.Apis.Drive.v2.Data.File)i.Tag).Title).ToArray();
        }

        protected GDriveAPI SignedInApi(MainForm form = null)
        {
            // A second client, apart from the window's own, signed in before it is returned; the
            // form is optional.
            var api = new GDriveAPI(form);
            Run(api.OAuthInit());
            return api;
        }
    }
}
