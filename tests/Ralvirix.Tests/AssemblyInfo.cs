using Xunit;

// The persistent page table is one static instance, shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
