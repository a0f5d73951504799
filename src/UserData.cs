/*
 * One row of a ranking list as RankCtrl shows it: rank, country code, nickname and distance, each
 * as the text the server sent.
 */
using System;

namespace AssemblyCSharp
{
	public class UserData
	{
		public string Rank;
		public string Country;
		public string Name;
		public string Distance;
	}
}
