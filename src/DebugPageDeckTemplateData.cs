using System.Collections.Generic;

// The deck packages of DebugPageDeckTemplate, read from Resources "DeckTemplates".
public class DebugPageDeckTemplateData
{
	public List<Package> packages;

	public class UnitInfo
	{
		public int id;
		public int lv;
		public int skill;
		public int ability;
		public int lpt;
	}

	public class Package
	{
		public string name;
		public List<UnitInfo> units;
	}
}
