// Stand-in of the local RTMP server (miniserver.jar), for running the plug-in here. Started as
// "java -jar miniserver.jar server <host pid> [port]", it listens on loopback and prints its
// answer as its first line: the port, "error" when the port can't be bound, or "invalidargs".
// It takes connections and reads what they send until they close, and exits when the host
// process ends or it is killed.
import java.io.IOException;
import java.io.InputStream;
import java.net.InetAddress;
import java.net.ServerSocket;
import java.net.Socket;

public class CToolkitStarter
{
    private static final int RTMP_PORT = 1935;

    public static void main(String[] args) throws Exception
    {
        long hostPid;
        try
        {
            if (args.length < 2 || !args[0].equals("server"))
                throw new NumberFormatException();
            hostPid = Long.parseLong(args[1]);
        }
        catch (NumberFormatException e)
        {
            System.out.println("invalidargs");
            return;
        }

        ServerSocket server = null;
        try
        {
            server = args.length > 2 ? bind(Integer.parseInt(args[2])) : bindRtmpPort();
            System.out.println(server.getLocalPort());
        }
        catch (IOException | IllegalArgumentException e)
        {
            System.out.println("error");
        }
        System.out.flush();

        // The host kills the server when it is done with it; it also goes when the host does.
        ProcessHandle.of(hostPid).ifPresentOrElse(
            host -> host.onExit().thenRun(() -> System.exit(0)),
            () -> System.exit(0));

        while (server != null)
        {
            var client = server.accept();
            new Thread(() -> drain(client)).start();
        }
        Thread.currentThread().join();
    }

    private static ServerSocket bind(int port) throws IOException
    {
        return new ServerSocket(port, 50, InetAddress.getLoopbackAddress());
    }

    private static ServerSocket bindRtmpPort() throws IOException
    {
        try
        {
            return bind(RTMP_PORT);
        }
        catch (IOException e)
        {
            return bind(0);
        }
    }

    private static void drain(Socket client)
    {
        try (client; InputStream in = client.getInputStream())
        {
            var buffer = new byte[8192];
            while (in.read(buffer) >= 0)
            {
            }
        }
        catch (IOException e)
        {
        }
    }
}
