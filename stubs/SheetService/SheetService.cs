// Stand-in for the spreadsheet service behind the sheet proxy: an HTTP server on 127.0.0.1 that answers
// GET /proxy.php?url=<cells feed url> with the worksheet from data/<TABLE>.tsv as a cells feed (basic
// projection, json-in-script), one entry per non-empty cell in row-major order.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

public static class SheetService
{
	static readonly Dictionary<string, string> worksheets = new Dictionary<string, string>
	{
		{ "od6", "LEVELS" }, { "od7", "BRAINSIZE" }, { "od4", "GAMEDATA" }, { "od5", "ACHIEVEMENTS" },
	};

	static string address;
	static string folder;

	/// <summary>
	/// Starts the server on a free port and returns its base address "http://127.0.0.1:PORT"; a
	/// second call returns the running one.
	/// </summary>
	public static string Start(string dataFolder)
	{
		lock (worksheets)
		{
			if (address != null)
				return address;

			folder = dataFolder;
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			new Thread(() => { while (true) Answer(listener.GetContext()); }) { IsBackground = true }.Start();

			address = "http://127.0.0.1:" + port;
			return address;
		}
	}

	static void Answer(HttpListenerContext context)
	{
		int status = 404;
		string body = "not found";
		string url = context.Request.QueryString["url"];
		if (context.Request.Url.AbsolutePath == "/proxy.php" && url != null)
		{
			// .../feeds/cells/<spreadsheet>/<worksheet>/public/basic?alt=json-in-script
			string[] parts = url.Split('?')[0].Split('/');
			int cells = System.Array.IndexOf(parts, "cells");
			string table;
			if (cells >= 0 && cells + 2 < parts.Length && worksheets.TryGetValue(parts[cells + 2], out table))
			{
				status = 200;
				body = "gdata.io.handleScriptLoaded(" + Feed(Path.Combine(folder, table + ".tsv")) + ");";
			}
		}

		byte[] bytes = Encoding.UTF8.GetBytes(body);
		context.Response.StatusCode = status;
		context.Response.ContentType = "text/javascript; charset=UTF-8";
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	static string Feed(string tsv)
	{
		var entries = new List<object>();
		string[] lines = File.ReadAllLines(tsv);
		for (int row = 0; row < lines.Length; row++)
		{
			string[] values = lines[row].Split('\t');
			for (int col = 0; col < values.Length; col++)
			{
				if (values[col] == string.Empty)
					continue;
				entries.Add(new Dictionary<string, object>
				{
					{ "title", new Dictionary<string, string> { { "$t", Column(col) + (row + 1) } } },
					{ "content", new Dictionary<string, string> { { "$t", values[col] } } },
				});
			}
		}
		return JsonSerializer.Serialize(new { version = "1.0", encoding = "UTF-8", feed = new { entry = entries } });
	}

	static string Column(int index)
	{
		string name = string.Empty;
		for (index++; index > 0; index = (index - 1) / 26)
			name = (char)('A' + (index - 1) % 26) + name;
		return name;
	}
}
