namespace App
{
	internal partial class StringCache
	{
		/// <summary>
		/// Each GetStringN returns slot N of abs and falls back to DecodeText only while that slot
		/// is null. A cached empty string is returned as it is, without decoding. The first
		/// argument passed to DecodeText must equal the slot index read. Otherwise a miss on one
		/// entry would decode another entry's text.
		/// </summary>
		public static string GetString747()
{
	// The second and third arguments act as start and length within the store. Each call's start
	// is the previous call's start plus its length, e.g. 19724 + 11 = 19735 for entry 748.
	// Changing one length therefore means shifting every later start by the same amount, or the
	// neighbouring entries would overlap or leave gaps.
	return abs[747] ?? DecodeText(747, 19724, 11);
}

		public static string GetString748()
{
	return abs[748] ?? DecodeText(748, 19735, 10);
}

		public static string GetString749()
{
	return abs[749] ?? DecodeText(749, 19745, 10);
}

		public static string GetString750()
{
	return abs[750] ?? DecodeText(750, 19755, 7);
}

		public static string GetString751()
{
	return abs[751] ?? DecodeText(751, 19762, 8);
}

		public static string GetString752()
{
	return abs[752] ?? DecodeText(752, 19770, 9);
}

		public static string GetString753()
{
	return abs[753] ?? DecodeText(753, 19779, 3);
}

		public static string GetString754()
{
	return abs[754] ?? DecodeText(754, 19782, 4);
}

		public static string GetString755()
{
	return abs[755] ?? DecodeText(755, 19786, 6);
}

		public static string GetString756()
{
	return abs[756] ?? DecodeText(756, 19792, 7);
}

		public static string GetString757()
{
	return abs[757] ?? DecodeText(757, 19799, 6);
}

		public static string GetString758()
{
	return abs[758] ?? DecodeText(758, 19805, 5);
}

		public static string GetString759()
{
	return abs[759] ?? DecodeText(759, 19810, 4);
}

		public static string GetString760()
{
	return abs[760] ?? DecodeText(760, 19814, 12);
}

		public static string GetString761()
{
	return abs[761] ?? DecodeText(761, 19826, 13);
}

		public static string GetString762()
{
	return abs[762] ?? DecodeText(762, 19839, 28);
}

		public static string GetString763()
{
	return abs[763] ?? DecodeText(763, 19867, 23);
}

		public static string GetString764()
{
	return abs[764] ?? DecodeText(764, 19890, 20);
}

		public static string GetString765()
{
	return abs[765] ?? DecodeText(765, 19910, 18);
}

		public static string GetString766()
{
	return abs[766] ?? DecodeText(766, 19928, 14);
}

		public static string GetString767()
{
	return abs[767] ?? DecodeText(767, 19942, 10);
}

		public static string GetString768()
{
	return abs[768] ?? DecodeText(768, 19952, 5);
}

		public static string GetString769()
{
	return abs[769] ?? DecodeText(769, 19957, 3);
}

		public static string GetString770()
{
	return abs[770] ?? DecodeText(770, 19960, 14);
}

		public static string GetString771()
{
	return abs[771] ?? DecodeText(771, 19974, 13);
}

		public static string GetString772()
{
	return abs[772] ?? DecodeText(772, 19987, 14);
}

		public static string GetString773()
{
	return abs[773] ?? DecodeText(773, 20001, 14);
}

		public static string GetString774()
{
	return abs[774] ?? DecodeText(774, 20015, 3);
}

		public static string GetString775()
{
	return abs[775] ?? DecodeText(775, 20018, 12);
}

		public static string GetString776()
{
	return abs[776] ?? DecodeText(776, 20030, 13);
}

		public static string GetString777()
{
	return abs[777] ?? DecodeText(777, 20043, 26);
}

		public static string GetString778()
{
	return abs[778] ?? DecodeText(778, 20069, 19);
}

		public static string GetString779()
{
	return abs[779] ?? DecodeText(779, 20088, 5);
}

		public static string GetString780()
{
	return abs[780] ?? DecodeText(780, 20093, 4);
}

		public static string GetString781()
{
	return abs[781] ?? DecodeText(781, 20097, 13);
}

		public static string GetString782()
{
	return abs[782] ?? DecodeText(782, 20110, 14);
}

		public static string GetString783()
{
	return abs[783] ?? DecodeText(783, 20124, 15);
}

		public static string GetString784()
{
	return abs[784] ?? DecodeText(784, 20139, 15);
}

		public static string GetString785()
{
	return abs[785] ?? DecodeText(785, 20154, 14);
}

		public static string GetString786()
{
	return abs[786] ?? DecodeText(786, 20168, 10);
}

		public static string GetString787()
{
	return abs[787] ?? DecodeText(787, 20178, 14);
}

		public static string GetString788()
{
	return abs[788] ?? DecodeText(788, 20192, 10);
}

		public static string GetString789()
{
	return abs[789] ?? DecodeText(789, 20202, 8);
}

		public static string GetString790()
{
	return abs[790] ?? DecodeText(790, 20210, 6);
}

		public static string GetString791()
{
	return abs[791] ?? DecodeText(791, 20216, 15);
}

		public static string GetString792()
{
	return abs[792] ?? DecodeText(792, 20231, 12);
}

		public static string GetString793()
{
	return abs[793] ?? DecodeText(793, 20243, 10);
}

		public static string GetString794()
{
	return abs[794] ?? DecodeText(794, 20253, 11);
}

		public static string GetString795()
{
	return abs[795] ?? DecodeText(795, 20264, 14);
}

		public static string GetString796()
{
	return abs[796] ?? DecodeText(796, 20278, 10);
}

		public static string GetString797()
{
	// This is the longest range in this file at 37 units, so entry 798 starts at 20288 + 37 =
	// 20325.
	return abs[797] ?? DecodeText(797, 20288, 37);
}

		public static string GetString798()
{
	return abs[798] ?? DecodeText(798, 20325, 36);
}

		public static string GetString799()
{
	return abs[799] ?? DecodeText(799, 20361, 21);
}

		public static string GetString800()
{
	return abs[800] ?? DecodeText(800, 20382, 19);
}

		public static string GetString801()
{
	return abs[801] ?? DecodeText(801, 20401, 19);
}

		public static string GetString802()
{
	return abs[802] ?? DecodeText(802, 20420, 16);
}

		public static string GetString803()
{
	return abs[803] ?? DecodeText(803, 20436, 12);
}

		public static string GetString804()
{
	return abs[804] ?? DecodeText(804, 20448, 8);
}

		public static string GetString805()
{
	return abs[805] ?? DecodeText(805, 20456, 9);
}

		public static string GetString806()
{
	return abs[806] ?? DecodeText(806, 20465, 5);
}

		public static string GetString807()
{
	return abs[807] ?? DecodeText(807, 20470, 8);
}

		public static string GetString808()
{
	return abs[808] ?? DecodeText(808, 20478, 8);
}

		public static string GetString809()
{
	return abs[809] ?? DecodeText(809, 20486, 3);
}

		public static string GetString810()
{
	return abs[810] ?? DecodeText(810, 20489, 6);
}

		public static string GetString811()
{
	return abs[811] ?? DecodeText(811, 20495, 5);
}

		public static string GetString812()
{
	return abs[812] ?? DecodeText(812, 20500, 12);
}

		public static string GetString813()
{
	return abs[813] ?? DecodeText(813, 20512, 12);
}

		public static string GetString814()
{
	return abs[814] ?? DecodeText(814, 20524, 3);
}

		public static string GetString815()
{
	return abs[815] ?? DecodeText(815, 20527, 13);
}

		public static string GetString816()
{
	return abs[816] ?? DecodeText(816, 20540, 17);
}

		public static string GetString817()
{
	return abs[817] ?? DecodeText(817, 20557, 17);
}

		public static string GetString818()
{
	return abs[818] ?? DecodeText(818, 20574, 9);
}

		public static string GetString819()
{
	return abs[819] ?? DecodeText(819, 20583, 3);
}

		public static string GetString820()
{
	return abs[820] ?? DecodeText(820, 20586, 20);
}

		public static string GetString821()
{
	return abs[821] ?? DecodeText(821, 20606, 14);
}

		public static string GetString822()
{
	return abs[822] ?? DecodeText(822, 20620, 3);
}

		public static string GetString823()
{
	return abs[823] ?? DecodeText(823, 20623, 3);
}

		public static string GetString824()
{
	// Entries 822 to 826 are all 3 units long, so their starts step by exactly 3, from 20620 to
	// 20632.
	return abs[824] ?? DecodeText(824, 20626, 3);
}

		public static string GetString825()
{
	return abs[825] ?? DecodeText(825, 20629, 3);
}

		public static string GetString826()
{
	return abs[826] ?? DecodeText(826, 20632, 3);
}

		public static string GetString827()
{
	return abs[827] ?? DecodeText(827, 20635, 6);
}

		public static string GetString828()
{
	// This is the shortest range here, a single unit at 20641, and entry 829 starts right after it
	// at 20642.
	return abs[828] ?? DecodeText(828, 20641, 1);
}

		public static string GetString829()
{
	return abs[829] ?? DecodeText(829, 20642, 2);
}

		public static string GetString830()
{
	return abs[830] ?? DecodeText(830, 20644, 12);
}

		public static string GetString831()
{
	return abs[831] ?? DecodeText(831, 20656, 7);
}

		public static string GetString832()
{
	return abs[832] ?? DecodeText(832, 20663, 9);
}

		public static string GetString833()
{
	return abs[833] ?? DecodeText(833, 20672, 9);
}

		public static string GetString834()
{
	// This is the last range in this file: 20681 + 11 puts its end at 20692.
	return abs[834] ?? DecodeText(834, 20681, 11);
}
	}
}
