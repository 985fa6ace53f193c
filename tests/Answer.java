// Test helper: a server file that answers with its last argument, then waits to be killed.
public class Answer
{
    public static void main(String[] args) throws Exception
    {
        System.out.println(args[args.length - 1]);
        Thread.sleep(60000);
    }
}
