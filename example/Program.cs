// The library's one short example: converts a score file and prints its TELNEREN data as JSON.
// dotnet run --project example -- FILE [--fingering] [--sections] [--channels]
using System;
using System.Linq;
using System.Text.Json;
using TaldeNia;

string path = args[0];
MusicConverter converter = path.EndsWith(".mid") ? new TELNERENMidiConverter() : new TELNERENMusicXmlConverter();
converter.AutoGenerateFingering = args.Contains("--fingering");
converter.UseWordsForSections = args.Contains("--sections");
converter.UseMidiChannelsForTracks = args.Contains("--channels");

ConversionResult result;
try
{
    result = converter.Convert(path);
}
catch (MusicXmlFormatException e)
{
    Console.WriteLine(e.Message);
    return 1;
}

Console.WriteLine("Status: " + result.ConversionStatus);
if (result.Error != null)
    Console.WriteLine("Error: " + result.Error);
foreach (string warning in result.Warnings)
    Console.WriteLine("Warning: " + warning);

if (result.ConversionStatus == ConversionResult.Status.Success)
    Console.WriteLine(JsonSerializer.Serialize(converter.TelnerenData, new JsonSerializerOptions { IncludeFields = true, WriteIndented = true }));
return 0;
