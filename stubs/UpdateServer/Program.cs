// Stand-in for the maker's update site www.beautify.example: reached through the http_proxy setting, it answers
// GET /brisatec/version.aspx with the version given on the command line (plain text); anything else is 404.
// dotnet run --project stubs/UpdateServer -- <port> <version>
using System.Net;
using System.Net.Sockets;
using System.Text;

int port = int.Parse(args[0]);
string version = args[1];
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"update server on 127.0.0.1:{port}, version {version}");
while (true)
{
    var client = listener.AcceptTcpClient();
    _ = Task.Run(() => Answer(client));
}

void Answer(TcpClient client)
{
    using (client)
    {
        var stream = client.GetStream();
        var reader = new StreamReader(stream, Encoding.ASCII);
        string requestLine = reader.ReadLine() ?? "";
        while (!string.IsNullOrEmpty(reader.ReadLine())) { }
        // a proxy sees the absolute URI; a direct request only the path
        string[] parts = requestLine.Split(' ');
        bool found = parts.Length > 1 && Uri.TryCreate(new Uri("http://www.beautify.example"), parts[1], out var uri)
            && uri.Host == "www.beautify.example" && uri.AbsolutePath == "/brisatec/version.aspx";
        byte[] body = Encoding.UTF8.GetBytes(found ? version : "not found");
        string head = $"HTTP/1.1 {(found ? "200 OK" : "404 Not Found")}\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n";
        stream.Write(Encoding.ASCII.GetBytes(head));
        stream.Write(body);
        Console.WriteLine($"{requestLine} -> {(found ? 200 : 404)}");
    }
}
