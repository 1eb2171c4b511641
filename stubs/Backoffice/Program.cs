// Stands in for the host of the company's back office (Constants.BaseUrl) and of SendGrid
// (Constants.SendGridSettings.BaseUrl), neither reachable here. Start it with
//   dotnet run --project stubs/Backoffice -- --urls http://127.0.0.1:5080
namespace Backoffice
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            BackofficeServer.Create(args).Run();
        }
    }
}
