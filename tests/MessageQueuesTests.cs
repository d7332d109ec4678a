using System.Collections.Generic;
using System.Threading.Tasks;
using Ixrora;
using Xunit;

public class MessageQueuesTests
{
    [Fact]
    public async Task MessagePassesFromQueueToItsReader()
    {
        var queues = new MessageQueues();
        queues.InitializeEntries(new List<int> { 1, 2, 3, 4 });
        queues.AssignSignal(7, 2);

        var reader = Task.Run(() => queues.Dequeue(2));
        queues.Enqueue(new ThMessage { id_message = 5, message = "ok" }, 2);

        Assert.Same(reader, await Task.WhenAny(reader, Task.Delay(5000)));
        var received = (ThMessage)await reader;
        Assert.Equal(5, received.id_message);
        Assert.Equal("ok", received.message);
    }
}
