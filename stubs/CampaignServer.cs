// Stand-in for the campaign web server's /campaign/sendmarker.php, on 127.0.0.1: it takes the form
// field e, prints the address it would mail the marker to and answers 200.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Web;

public class CampaignServer {
	// Listens on a free port and returns the URL of sendmarker.php.
	public static string Start () {
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/campaign/";
		probe.Stop();
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(root);
		listener.Start();
		Task.Run(() => {
			while (true) {
				answer(listener.GetContext());
			}
		});
		return root + "sendmarker.php";
	}
	
	private static void answer (HttpListenerContext context) {
		if (context.Request.Url.AbsolutePath == "/campaign/sendmarker.php") {
			string e = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd())["e"];
			Console.WriteLine("CampaignServer: marker mailed to " + e);
		} else {
			context.Response.StatusCode = 404;
		}
		context.Response.Close();
	}
}
