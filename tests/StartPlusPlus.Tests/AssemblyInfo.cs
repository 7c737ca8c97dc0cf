using Xunit;

// The tests drive Windows Forms windows, which share one display and one message filter list.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
