/*
 * Exception whose message is prefixed as a corrupt MusicXML file.
 */
namespace TaldeNia
{

    public class MusicXmlFormatException : System.Exception
    {
        public MusicXmlFormatException(string message) : base("Corrupt MusicXML file: \"" + message + "\"")
        {
        }
    }

}
