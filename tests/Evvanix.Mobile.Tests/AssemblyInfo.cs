using Xunit;

// The app keeps its state in statics (Application.Current, Constants, preferences), as on a phone.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
