// Stand-in for the maker's parameter web service, which can't be had: a small working replacement.
// It answers a POST on /{resource} with the key=value lines of a text file, read at each request, as
// {"SDT":[{"key":"Simulador_<key>","value":"<value>"}, ...]}, the shape that ParameterManager reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace ParameterService
{
    /// <summary>
    /// Main, or a test through Start, runs one background thread that answers requests in turn
    /// until the listener is closed and GetContext throws. Other paths get 404, other methods 405,
    /// and an exception while answering is printed without stopping the loop. Lines that start with
    /// # after leading blanks, or lack '=', are skipped; only backslashes and quotes are escaped.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            string url = args.Length > 0 ? args[0] : "http://localhost:8085/";
            string parametersFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "parameters.txt");

            HttpListener listener = Start(url, parametersFile, "parametros");
            Console.WriteLine("Parameter service listening on " + url + "parametros, serving " + parametersFile + ". Press Enter to stop.");
            Console.ReadLine();
            listener.Close();
        }

        /// <summary>
        /// Starts listening on the url and answers each request on a background thread until the listener is closed.
        /// </summary>
        public static HttpListener Start(string url, string parametersFile, string resource)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            Thread thread = new Thread(() => Serve(listener, parametersFile, "/" + resource)) { IsBackground = true };
            thread.Start();
            return listener;
        }

        private static void Serve(HttpListener listener, string parametersFile, string resourcePath)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                try
                {
                    Answer(context, parametersFile, resourcePath);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Request failed: " + ex.Message);
                }
            }
        }

        private static void Answer(HttpListenerContext context, string parametersFile, string resourcePath)
        {
            HttpListenerResponse response = context.Response;
            if (context.Request.Url.AbsolutePath.TrimEnd('/') != resourcePath)
                response.StatusCode = 404;
            else if (context.Request.HttpMethod != "POST")
                response.StatusCode = 405;
            else
            {
                byte[] body = Encoding.UTF8.GetBytes(ToJson(parametersFile));
                response.ContentType = "application/json; charset=utf-8";
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            response.Close();
        }

        private static string ToJson(string parametersFile)
        {
            List<string> items = new List<string>();
            foreach (string line in File.ReadAllLines(parametersFile))
            {
                int equals = line.IndexOf('=');
                if (line.TrimStart().StartsWith("#") || equals < 0)
                    continue;
                items.Add("{\"key\":\"Simulador_" + Escape(line.Substring(0, equals).Trim()) + "\",\"value\":\"" + Escape(line.Substring(equals + 1).Trim()) + "\"}");
            }
            return "{\"SDT\":[" + string.Join(",", items) + "]}";
        }

        private static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }
}
