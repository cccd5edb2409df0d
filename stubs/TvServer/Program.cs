// TvServer [address] [data folder]: serves until stopped.
var address = args.FirstOrDefault() ?? "http://127.0.0.1:5080/";
new TvServer.Server(address, args.ElementAtOrDefault(1) ?? Path.Combine(AppContext.BaseDirectory, "data")).Start();
Console.WriteLine($"TvServer listening on {address}");
await Task.Delay(Timeout.Infinite);
