/*
 * Holds plain data for command-line switch parsing: the parsed result of a switch, the form of a
 * switch, and a set of allowed sub-characters. The fields are public for a parser to fill, and no
 * parsing happens here.
 */
namespace SevenZip.CommandLineParser
{
	using System.Collections;

	public class SwitchResult
	{
		public bool ThereIs;
		public bool WithMinus;
		public ArrayList PostStrings;
		public int PostCharIndex;

		public SwitchResult()
		{
			ThereIs = false;
			// PostStrings starts empty, so it is never null after construction.
			PostStrings = new ArrayList();
		}
	}

	public class CommandForm
	{
		public string IDString = "";
		public bool PostStringMode;

		public CommandForm(string idString, bool postStringMode)
		{
			IDString = idString;
			PostStringMode = postStringMode;
		}
	}

	class CommandSubCharsSet
	{
		public string Chars = "";
		public bool EmptyAllowed;
	}
}
