// Stand-in for the remote save-game server SaveToWeb posts to: a small HTTP listener on 127.0.0.1.
// Each request posts the form field d = "<device>,<app>,<op>[,<save text>]":
// op 0 registers the device, op 1 answers "savegame=<text>" (empty when none), op 2 stores the text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

public static class SaveServer
{
	static HttpListener s_listener;
	static Thread s_thread;
	static readonly object s_lock = new object();
	static string s_file;
	// "<device>,<app>" -> save text ("" when registered with no save yet)
	static Dictionary<string, string> s_saves = new Dictionary<string, string>();

	public static void Start()
	{
		lock (s_lock)
		{
			if (s_listener != null)
				return;
			string port = Environment.GetEnvironmentVariable("SAVE_SERVER_PORT");
			if (string.IsNullOrEmpty(port))
				port = "8765";
			s_file = Environment.GetEnvironmentVariable("SAVE_SERVER_FILE");
			if (string.IsNullOrEmpty(s_file))
				s_file = "savegames.txt";
			s_file = Path.GetFullPath(s_file);
			Load();
			s_listener = new HttpListener();
			s_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			try
			{
				s_listener.Start();
			}
			catch (HttpListenerException e)
			{
				UnityEngine.Engine.Out.WriteLine("save server: cannot listen on 127.0.0.1:" + port + ": " + e.Message);
				s_listener = null;
				return;
			}
			HttpListener listener = s_listener;
			s_thread = new Thread(delegate () { Serve(listener); });
			s_thread.IsBackground = true;
			s_thread.Start();
		}
	}

	public static void Stop()
	{
		HttpListener listener;
		Thread thread;
		lock (s_lock)
		{
			listener = s_listener;
			thread = s_thread;
			s_listener = null;
			s_thread = null;
		}
		if (listener == null)
			return;
		listener.Close();
		thread.Join(2000);
	}

	static void Serve(HttpListener listener)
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
				return; // closed by Stop
			}
			try
			{
				Answer(context);
			}
			catch (Exception)
			{
				try { context.Response.Abort(); } catch (Exception) { }
			}
		}
	}

	static void Answer(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		int status = 200;
		string reply;
		if (!request.Url.AbsolutePath.EndsWith("/saveGames.php"))
		{
			status = 404;
			reply = "error=no such page";
		}
		else
		{
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			string d = FormField(request.ContentType, body, "d");
			if (d == null)
				d = request.QueryString["d"];
			reply = Handle(d, out status);
		}
		byte[] bytes = Encoding.UTF8.GetBytes(reply);
		context.Response.StatusCode = status;
		context.Response.ContentType = "text/plain; charset=utf-8";
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	static string Handle(string d, out int status)
	{
		status = 400;
		if (d == null)
			return "error=missing field d";
		string[] parts = d.Split(new char[] { ',' }, 4);
		if (parts.Length < 3 || parts[0].Length == 0)
			return "error=malformed request";
		string device = parts[0] + "," + parts[1];
		lock (s_lock)
		{
			Load(); // the file is the store: what it holds now (emptied when it is deleted) is what the server has
			switch (parts[2])
			{
				case "0":
					if (!s_saves.ContainsKey(device))
					{
						s_saves[device] = "";
						Save();
					}
					status = 200;
					return "registered";
				case "1":
					if (!s_saves.ContainsKey(device))
					{
						status = 403;
						return "error=device not registered";
					}
					status = 200;
					return s_saves[device].Length == 0 ? "" : "savegame=" + s_saves[device];
				case "2":
					if (!s_saves.ContainsKey(device))
					{
						status = 403;
						return "error=device not registered";
					}
					if (parts.Length < 4)
						return "error=no save text";
					s_saves[device] = parts[3];
					Save();
					status = 200;
					return "stored";
				default:
					return "error=unknown request " + parts[2];
			}
		}
	}

	// The value of form field `name` from an url-encoded or multipart body, or null.
	static string FormField(string contentType, string body, string name)
	{
		if (contentType != null && contentType.StartsWith("multipart/form-data"))
		{
			int b = contentType.IndexOf("boundary=");
			if (b < 0)
				return null;
			string boundary = "--" + contentType.Substring(b + 9).Trim('"');
			foreach (string part in body.Split(new string[] { boundary }, StringSplitOptions.None))
			{
				int headEnd = part.IndexOf("\r\n\r\n");
				if (headEnd < 0 || !Regex.IsMatch(part.Substring(0, headEnd), "name=\"?" + Regex.Escape(name) + "(\"|;|\r|$)"))
					continue;
				string value = part.Substring(headEnd + 4);
				return value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value;
			}
			return null;
		}
		foreach (string pair in body.Split('&'))
		{
			int eq = pair.IndexOf('=');
			if (eq > 0 && WebUtility.UrlDecode(pair.Substring(0, eq)) == name)
				return WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return null;
	}

	// File: one device a line, "<device>,<app>\t<escaped save text>".
	static void Load()
	{
		s_saves = new Dictionary<string, string>();
		if (!File.Exists(s_file))
			return;
		foreach (string line in File.ReadAllLines(s_file))
		{
			int tab = line.IndexOf('\t');
			if (tab > 0)
				s_saves[line.Substring(0, tab)] = Unescape(line.Substring(tab + 1));
		}
	}

	static void Save()
	{
		StringBuilder sb = new StringBuilder();
		foreach (KeyValuePair<string, string> kv in s_saves)
			sb.Append(kv.Key).Append('\t').Append(Escape(kv.Value)).Append('\n');
		File.WriteAllText(s_file, sb.ToString());
	}

	static string Escape(string s)
	{
		return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
	}

	static string Unescape(string s)
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < s.Length; i++)
		{
			if (s[i] != '\\' || i + 1 == s.Length)
			{
				sb.Append(s[i]);
				continue;
			}
			char c = s[++i];
			sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c);
		}
		return sb.ToString();
	}
}
