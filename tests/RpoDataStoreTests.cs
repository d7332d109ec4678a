using Xunit;

public class RpoDataStoreTests
{
    [Fact]
    public void ItemsEditedAndSetBackAreKept()
    {
        var store = new RpoDataStore();
        store.AddItem(1.5f, 2.5f);
        var items = store.GetItems();
        items.Add(new Ixrora.RpoData(3f, 4f));

        store.SetItems(items);

        Assert.Equal(2, store.GetItems().Count);
    }
}
