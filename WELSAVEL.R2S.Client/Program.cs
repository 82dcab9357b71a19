/*
 * Starts the client by passing the command-line arguments to ClientStartup.
 */
namespace WELSAVEL.R2S.Client;

public static class Program
{
    public static async Task Main(string[] args)
    {
        await new ClientStartup().RunAsync(args);
    }
}
