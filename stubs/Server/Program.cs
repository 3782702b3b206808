// Stands in for the game's web server (appservice.example/fallinlove/): social levels, level files, social hearts.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;

public static class GameServer
{
	public static HttpListener Start(int port, string dataDir)
	{
		int totalHearts = int.Parse(File.ReadAllText(Path.Combine(dataDir, "totalhearts.txt")).Trim());
		XmlDocument levels = new XmlDocument();
		levels.Load(Path.Combine(dataDir, "sociallevels.xml"));

		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();

		new Thread(() =>
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return; // stopped
				}

				HttpListenerRequest request = context.Request;
				string answer = null;
				switch (request.HttpMethod + " " + request.Url.AbsolutePath)
				{
				case "GET /fallinlove/fall_sociallevels.php":
					answer = "<levelselection totalhearts=\"" + totalHearts + "\" open=\"1\" adsenabled=\"false\">" + levels.DocumentElement.InnerXml + "</levelselection>";
					break;
				case "GET /fallinlove/fall_explvl.php":
					int id;
					string file = Path.Combine(dataDir, "level_" + (int.TryParse(request.QueryString["id"], out id) ? id : 0) + ".xml");
					if (File.Exists(file))
						answer = File.ReadAllText(file);
					break;
				case "POST /fallinlove/fall_addhearts.php":
					string form = new StreamReader(request.InputStream, request.ContentEncoding).ReadToEnd();
					totalHearts += int.Parse(HttpUtility.ParseQueryString(form)["hearts"]);
					answer = "ok";
					break;
				}

				context.Response.StatusCode = answer == null ? 404 : 200;
				byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "");
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}) { IsBackground = true }.Start();

		return listener;
	}

	public static void Main(string[] args)
	{
		Start(int.Parse(args[0]), Path.Combine(AppContext.BaseDirectory, "data"));
		Console.WriteLine("Game server listening on http://127.0.0.1:" + args[0] + "/");
		Thread.Sleep(Timeout.Infinite);
	}
}
