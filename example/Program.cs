// dotnet run --project example -- [phone] [SUBMIT_URL]: builds the scene, starts the campaign
// stand-in unless SUBMIT_URL is given, then reads commands from standard input, one a line.
using System;
using System.Linq;

public static class Program {
	public static void Main (string[] args) {
		bool phone = args.FirstOrDefault() == "phone";
		string submitUrl = args.Skip(phone ? 1 : 0).FirstOrDefault() ?? CampaignServer.Start();
		Scene scene = new Scene(phone, submitUrl);
		string line;
		while ((line = Console.ReadLine()) != null) {
			if (line.Trim() == "") {
				continue;
			}
			try {
				scene.Run(line);
			} catch (Exception e) {
				Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
			}
		}
	}
}
