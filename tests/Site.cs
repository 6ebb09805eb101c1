/*
 * Builds the project, copies src to a temporary folder without obj and its database file, then
 * runs run.sh with that folder and two ports in SITE, PORT and FASTCGI_PORT, polling the home page
 * until it answers 200. Tests seed and read rows by running sqlite3 on the copy's database, and
 * make requests through Browser, which keeps cookies, and Page, which holds one response. Dispose
 * kills the process tree and deletes the copy.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace The_Merchant.Tests
{
    // Starts the site through run.sh on a copy of src/ with a fresh database, on free loopback ports.
    public class Site : IDisposable
    {
        public const string AdminEmail = "admin@merchant.example";
        public const string AdminPassword = "ADMIN_PASSWORD_PLACEHOLDER";
        /// <summary>
        /// Shared by every instance and raised with Interlocked, so tags from classes running at
        /// the same time never repeat the counter.
        /// </summary>
        private static int count;
        private readonly Process process;
        public readonly string Folder;
        public readonly string Url;

        public Site()
        {
            string root = AppContext.BaseDirectory;
            // Walks up from the test binaries to the folder holding run.sh; with none,
            // GetDirectoryName reaches null and Path.Combine throws.
            while (!File.Exists(Path.Combine(root, "run.sh")))
            {
                root = Path.GetDirectoryName(root);
            }
            // Built before the copy, so the copy carries whatever the build wrote under src.
            Run("dotnet", "build " + Path.Combine(root, "src", "The_Merchant.csproj") + " -nologo -v q");
            Folder = Path.Combine(Path.GetTempPath(), "merchant-test-" + Guid.NewGuid().ToString("N"));
            Run("cp", "-r " + Path.Combine(root, "src") + " " + Folder);
            Run("rm", "-rf " + Folder + "/obj " + Folder + "/App_Data/merchant.db");
            int port = FreePort(), fastCgiPort = FreePort();
            Url = "http://127.0.0.1:" + port;
            var start = new ProcessStartInfo("bash", Path.Combine(root, "run.sh")) { RedirectStandardOutput = true, RedirectStandardError = true };
            start.Environment["SITE"] = Folder;
            start.Environment["PORT"] = port.ToString();
            start.Environment["FASTCGI_PORT"] = fastCgiPort.ToString();
            process = Process.Start(start);
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            var deadline = DateTime.Now.AddMinutes(3);
            while (true)
            {
                try
                {
                    if (NewBrowser().Get("/").Status == 200)
                    {
                        break;
                    }
                }
                catch (HttpRequestException)
                {
                }
                // A refused connection or any non-200 just retries once a second; after three
                // minutes the fixture fails.
                Assert.True(DateTime.Now < deadline, "the site did not start");
                Thread.Sleep(1000);
            }
        }

        public static string Tag()
        {
            // Letters and digits only, so tags need no quoting in SQL strings or emails; the third
            // call gives t3 and six hex digits.
            return "t" + Interlocked.Increment(ref count) + Guid.NewGuid().ToString("N").Substring(0, 6);
        }

        public Browser NewBrowser()
        {
            return new Browser(Url);
        }

        public Browser LogIn(string email, string password)
        {
            var browser = NewBrowser();
            // The login response is not checked; the session cookie stays in the browser for later
            // requests.
            browser.Post("/Home/CheckLogin", ("Email", email), ("Password", password));
            return browser;
        }

        public string Sql(string sql)
        {
            // The double quotes keep the whole statement one argument; sqlite3 prints columns
            // joined by a bar, one row per line, and Trim drops the final newline.
            return Run("sqlite3", Path.Combine(Folder, "App_Data", "merchant.db") + " \"" + sql + "\"").Trim();
        }

        // Runs one INSERT and gives the id of the new row.
        public int Insert(string sql)
        {
            // last_insert_rowid is per connection, so it must run in the same sqlite3 call as the
            // INSERT.
            return int.Parse(Sql(sql + "; SELECT last_insert_rowid();"));
        }

        public int AddUser(string name, string type)
        {
            return Insert("INSERT INTO Users(FName,LName,Address,Email,Password,Type) VALUES('" + name + "','L" + name + "','street','" + name + "@example.com','pw','" + type + "')");
        }

        public int AddItem(int dealer, string name, string description = "Watch", int price = 100, string brand = "Acme")
        {
            return Insert("INSERT INTO Items(UId,Path,Description,Price,ItemName,Quantity,Brand) VALUES(" + dealer + ",'" + name + ".png','" + description + "'," + price + ",'" + name + "',5,'" + brand + "')");
        }

        public int AddCart(int customer, string status, params int[] items)
        {
            int cart = Insert("INSERT INTO Carts(UserId,Total,Status) VALUES(" + customer + ",0,'" + status + "')");
            foreach (int item in items)
            {
                // Every line has quantity 1 and subtotal 100 whatever the item's price, and the
                // cart total stays 0.
                Sql("INSERT INTO LineItems(CartId,ItemId,Quantity,SubTotal) VALUES(" + cart + "," + item + ",1,100);");
            }
            return cart;
        }

        // An item with a picture and an order line, for the deletes that must remove all three.
        public int AddOrderedItemWithImage(int dealer, string name)
        {
            int item = AddItem(dealer, name);
            Sql("INSERT INTO Images(ItemId,img) VALUES(" + item + ",'x.png');");
            AddCart(AddUser("c" + name, "Customer"), "Progress", item);
            return item;
        }

        public string RowsOf(int item)
        {
            return Sql("SELECT (SELECT COUNT(*) FROM Items WHERE ItemId=" + item + "), (SELECT COUNT(*) FROM Images WHERE ItemId=" + item + "), (SELECT COUNT(*) FROM LineItems WHERE ItemId=" + item + ")");
        }

        public void Dispose()
        {
            // Kill(true) ends run.sh with every process it started, so the server stops before its
            // folder is deleted.
            process.Kill(true);
            process.WaitForExit();
            Directory.Delete(Folder, true);
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 lets the system pick a free port, read before closing.
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string Run(string file, string arguments)
        {
            var start = new ProcessStartInfo(file, arguments) { RedirectStandardOutput = true };
            using (var run = Process.Start(start))
            {
                string output = run.StandardOutput.ReadToEnd();
                run.WaitForExit();
                // A non-zero exit fails the calling test or fixture with the command in the
                // message.
                Assert.True(run.ExitCode == 0, file + " " + arguments + " failed");
                return output;
            }
        }
    }

    // A browser that keeps its cookies and does not follow redirects.
    public class Browser
    {
        private readonly HttpClient client;

        public Browser(string url)
        {
            var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false };
            client = new HttpClient(handler) { BaseAddress = new Uri(url), Timeout = TimeSpan.FromMinutes(2) };
        }

        public Page Get(string path)
        {
            return new Page(client.GetAsync(path).GetAwaiter().GetResult());
        }

        public Page Post(string path, params (string, string)[] fields)
        {
            var form = new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2)));
            return new Page(client.PostAsync(path, form).GetAwaiter().GetResult());
        }

        public Page Post(string path, HttpContent content)
        {
            return new Page(client.PostAsync(path, content).GetAwaiter().GetResult());
        }
    }

    public class Page
    {
        public readonly int Status;
        public readonly string Location;
        public readonly string Body;

        public Page(HttpResponseMessage response)
        {
            Status = (int)response.StatusCode;
            Uri location = response.Headers.Location;
            // An absolute Location keeps only its path, dropping any query; a relative one stays
            // as sent.
            Location = location == null ? null : location.IsAbsoluteUri ? location.AbsolutePath : location.OriginalString;
            Body = response.Content.ReadAsStringAsync().Result;
        }
    }

    /// <summary>
    /// Ties the name site to one Site, created before the first test of the collection and disposed
    /// after the last.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site>
    {
    }
}
