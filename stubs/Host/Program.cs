// Stand-in for the DraraZo host program: serves the plug-in over HTTP on an HttpListener.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;

namespace DraraZo.Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var url = args.Length > 0 ? args[0] : "http://127.0.0.1:5000/";
            var server = new HttpMessageInvoker(new HttpServer(Startup.Start()));
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            Console.WriteLine("Listening on " + url);
            Console.WriteLine("Admin public key: " + Startup.AdminKeys.PublicKey);
            Console.WriteLine("Admin secret key: " + Startup.AdminKeys.SecretKey);
            while (true)
            {
                var context = listener.GetContext();
                Task.Run(() => Handle(server, context));
            }
        }

        /// <summary>
        /// Hands one request, with its method, URL as sent, headers and body, to Web API and writes back
        /// the answer.
        /// </summary>
        private static async Task Handle(HttpMessageInvoker server, HttpListenerContext context)
        {
            var request = new HttpRequestMessage(new HttpMethod(context.Request.HttpMethod), context.Request.Url.GetLeftPart(UriPartial.Authority) + context.Request.RawUrl);
            request.Content = new StreamContent(context.Request.InputStream);
            foreach (var name in context.Request.Headers.AllKeys)
            {
                var values = context.Request.Headers.GetValues(name);
                if (!request.Headers.TryAddWithoutValidation(name, values))
                {
                    request.Content.Headers.TryAddWithoutValidation(name, values);
                }
            }

            using (var response = await server.SendAsync(request, default(System.Threading.CancellationToken)))
            using (var output = context.Response)
            {
                output.StatusCode = (int)response.StatusCode;
                var body = response.Content == null ? new byte[0] : await response.Content.ReadAsByteArrayAsync();
                var headers = response.Content == null ? response.Headers : response.Headers.Concat(response.Content.Headers);
                foreach (var header in headers.Where(h => h.Key != "Content-Length"))
                {
                    output.Headers[header.Key] = string.Join(", ", header.Value);
                }
                output.ContentLength64 = body.Length;
                await output.OutputStream.WriteAsync(body, 0, body.Length);
            }
        }
    }
}
