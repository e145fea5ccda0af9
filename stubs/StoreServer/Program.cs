// A stand-in for the store server, which is not to be had here. It listens on 127.0.0.1 at the
// port given first and answers GET of the printer list (the resource ApiV2CommonPrinter of
// StoreSettings) with the JSON array of the printer names given after the port; any other path
// gets 404. Usage: mono StoreServer.exe PORT [PRINTER ...]
using System;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
namespace StoreServer;

internal static class Program
{
    static void Main(string[] args) {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
        listener.Start();
        Console.WriteLine("Listening on 127.0.0.1:" + args[0]);
        byte[] printers = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(args.Skip(1).ToArray()));
        while (true) {
            HttpListenerContext context = listener.GetContext();
            if (context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath == "/api/v2/common/printer") {
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(printers, 0, printers.Length);
            }
            else {
                context.Response.StatusCode = 404;
            }
            context.Response.Close();
        }
    }
}
