/*
 * Exposes slots 747 through 898 of the shared DecodedTexts cache, one static accessor per slot,
 * each returning the cached text or, while the slot is null, the result of DecodeText for that
 * slot. Besides the slot index, every call passes DecodeText two numbers that act as a start and a
 * length. Within each run of accessors, each start equals the previous start plus the previous
 * length. There are two runs: slots 747 to 834 cover 19724 up to 20692, and slots 835 to 898 cover
 * 16427 up to 17364. No accessor calls another, so they can be used in any order.
 */
namespace App
{
	internal partial class StringCache
	{
		/// <summary>
		/// Each accessor returns slot N of DecodedTexts and falls back to DecodeText only while that slot
		/// is null. A cached empty string is returned as it is, without decoding. The first
		/// argument passed to DecodeText must equal the slot index read. Otherwise a miss on one
		/// entry would decode another entry's text.
		/// </summary>
		public static string GetString747()
{
	// Start 19724 plus length 11 gives 19735, which is exactly where GetString748 begins. Changing
	// a length anywhere in this run would leave the spans of all later accessors in the run
	// overlapping or gapped unless their starts shift by the same amount.
	return DecodedTexts[747] ?? DecodeText(747, 19724, 11);
}

		public static string GetString748()
{
	// The chaining rule traced once: 19735 + 10 = 19745, which is the start GetString749 passes.
	return DecodedTexts[748] ?? DecodeText(748, 19735, 10);
}

		public static string GetString749()
{
	return DecodedTexts[749] ?? DecodeText(749, 19745, 10);
}

		public static string GetString750()
{
	return DecodedTexts[750] ?? DecodeText(750, 19755, 7);
}

		public static string GetString751()
{
	return DecodedTexts[751] ?? DecodeText(751, 19762, 8);
}

		public static string GetString752()
{
	return DecodedTexts[752] ?? DecodeText(752, 19770, 9);
}

		public static string GetString753()
{
	// Short entries keep the chain as well: 19779 + 3 = 19782, the start used for slot 754.
	return DecodedTexts[753] ?? DecodeText(753, 19779, 3);
}

		public static string GetString754()
{
	return DecodedTexts[754] ?? DecodeText(754, 19782, 4);
}

		public static string GetString755()
{
	return DecodedTexts[755] ?? DecodeText(755, 19786, 6);
}

		public static string GetString756()
{
	return DecodedTexts[756] ?? DecodeText(756, 19792, 7);
}

		public static string GetString757()
{
	return DecodedTexts[757] ?? DecodeText(757, 19799, 6);
}

		public static string GetString758()
{
	return DecodedTexts[758] ?? DecodeText(758, 19805, 5);
}

		public static string GetString759()
{
	return DecodedTexts[759] ?? DecodeText(759, 19810, 4);
}

		public static string GetString760()
{
	return DecodedTexts[760] ?? DecodeText(760, 19814, 12);
}

		public static string GetString761()
{
	return DecodedTexts[761] ?? DecodeText(761, 19826, 13);
}

		public static string GetString762()
{
	// Slot 762 has the widest span up to this point in the run, 28, so slot 763 starts at 19839 +
	// 28 = 19867.
	return DecodedTexts[762] ?? DecodeText(762, 19839, 28);
}

		public static string GetString763()
{
	return DecodedTexts[763] ?? DecodeText(763, 19867, 23);
}

		public static string GetString764()
{
	return DecodedTexts[764] ?? DecodeText(764, 19890, 20);
}

		public static string GetString765()
{
	return DecodedTexts[765] ?? DecodeText(765, 19910, 18);
}

		public static string GetString766()
{
	return DecodedTexts[766] ?? DecodeText(766, 19928, 14);
}

		public static string GetString767()
{
	return DecodedTexts[767] ?? DecodeText(767, 19942, 10);
}

		public static string GetString768()
{
	return DecodedTexts[768] ?? DecodeText(768, 19952, 5);
}

		public static string GetString769()
{
	return DecodedTexts[769] ?? DecodeText(769, 19957, 3);
}

		public static string GetString770()
{
	return DecodedTexts[770] ?? DecodeText(770, 19960, 14);
}

		public static string GetString771()
{
	return DecodedTexts[771] ?? DecodeText(771, 19974, 13);
}

		public static string GetString772()
{
	return DecodedTexts[772] ?? DecodeText(772, 19987, 14);
}

		public static string GetString773()
{
	return DecodedTexts[773] ?? DecodeText(773, 20001, 14);
}

		public static string GetString774()
{
	return DecodedTexts[774] ?? DecodeText(774, 20015, 3);
}

		public static string GetString775()
{
	return DecodedTexts[775] ?? DecodeText(775, 20018, 12);
}

		public static string GetString776()
{
	return DecodedTexts[776] ?? DecodeText(776, 20030, 13);
}

		public static string GetString777()
{
	// A long entry again: 20043 + 26 = 20069, the start of slot 778.
	return DecodedTexts[777] ?? DecodeText(777, 20043, 26);
}

		public static string GetString778()
{
	return DecodedTexts[778] ?? DecodeText(778, 20069, 19);
}

		public static string GetString779()
{
	return DecodedTexts[779] ?? DecodeText(779, 20088, 5);
}

		public static string GetString780()
{
	return DecodedTexts[780] ?? DecodeText(780, 20093, 4);
}

		public static string GetString781()
{
	return DecodedTexts[781] ?? DecodeText(781, 20097, 13);
}

		public static string GetString782()
{
	return DecodedTexts[782] ?? DecodeText(782, 20110, 14);
}

		public static string GetString783()
{
	return DecodedTexts[783] ?? DecodeText(783, 20124, 15);
}

		public static string GetString784()
{
	return DecodedTexts[784] ?? DecodeText(784, 20139, 15);
}

		public static string GetString785()
{
	return DecodedTexts[785] ?? DecodeText(785, 20154, 14);
}

		public static string GetString786()
{
	return DecodedTexts[786] ?? DecodeText(786, 20168, 10);
}

		public static string GetString787()
{
	return DecodedTexts[787] ?? DecodeText(787, 20178, 14);
}

		public static string GetString788()
{
	return DecodedTexts[788] ?? DecodeText(788, 20192, 10);
}

		public static string GetString789()
{
	return DecodedTexts[789] ?? DecodeText(789, 20202, 8);
}

		public static string GetString790()
{
	// Slots 789 and 790 chain as 20202 + 8 = 20210, then 20210 + 6 = 20216 for slot 791.
	return DecodedTexts[790] ?? DecodeText(790, 20210, 6);
}

		public static string GetString791()
{
	return DecodedTexts[791] ?? DecodeText(791, 20216, 15);
}

		public static string GetString792()
{
	return DecodedTexts[792] ?? DecodeText(792, 20231, 12);
}

		public static string GetString793()
{
	return DecodedTexts[793] ?? DecodeText(793, 20243, 10);
}

		public static string GetString794()
{
	return DecodedTexts[794] ?? DecodeText(794, 20253, 11);
}

		public static string GetString795()
{
	return DecodedTexts[795] ?? DecodeText(795, 20264, 14);
}

		public static string GetString796()
{
	return DecodedTexts[796] ?? DecodeText(796, 20278, 10);
}

		public static string GetString797()
{
	// Length 37 is the widest in the first run, and 20288 + 37 = 20325 is where slot 798 begins.
	return DecodedTexts[797] ?? DecodeText(797, 20288, 37);
}

		public static string GetString798()
{
	return DecodedTexts[798] ?? DecodeText(798, 20325, 36);
}

		public static string GetString799()
{
	return DecodedTexts[799] ?? DecodeText(799, 20361, 21);
}

		public static string GetString800()
{
	return DecodedTexts[800] ?? DecodeText(800, 20382, 19);
}

		public static string GetString801()
{
	return DecodedTexts[801] ?? DecodeText(801, 20401, 19);
}

		public static string GetString802()
{
	return DecodedTexts[802] ?? DecodeText(802, 20420, 16);
}

		public static string GetString803()
{
	return DecodedTexts[803] ?? DecodeText(803, 20436, 12);
}

		public static string GetString804()
{
	return DecodedTexts[804] ?? DecodeText(804, 20448, 8);
}

		public static string GetString805()
{
	return DecodedTexts[805] ?? DecodeText(805, 20456, 9);
}

		public static string GetString806()
{
	return DecodedTexts[806] ?? DecodeText(806, 20465, 5);
}

		public static string GetString807()
{
	return DecodedTexts[807] ?? DecodeText(807, 20470, 8);
}

		public static string GetString808()
{
	return DecodedTexts[808] ?? DecodeText(808, 20478, 8);
}

		public static string GetString809()
{
	// Slot 809 spans 20486 to 20489, the start that slot 810 then passes.
	return DecodedTexts[809] ?? DecodeText(809, 20486, 3);
}

		public static string GetString810()
{
	return DecodedTexts[810] ?? DecodeText(810, 20489, 6);
}

		public static string GetString811()
{
	return DecodedTexts[811] ?? DecodeText(811, 20495, 5);
}

		public static string GetString812()
{
	return DecodedTexts[812] ?? DecodeText(812, 20500, 12);
}

		public static string GetString813()
{
	return DecodedTexts[813] ?? DecodeText(813, 20512, 12);
}

		public static string GetString814()
{
	return DecodedTexts[814] ?? DecodeText(814, 20524, 3);
}

		public static string CachedText815()
{
	// The accessor names switch to CachedText at slot 815, but the slot index still matches the
	// method's number and the chain carries on, since slot 814 ends at 20524 + 3 = 20527.
	return DecodedTexts[815] ?? DecodeText(815, 20527, 13);
}

		public static string CachedText816()
{
	return DecodedTexts[816] ?? DecodeText(816, 20540, 17);
}

		public static string CachedText817()
{
	return DecodedTexts[817] ?? DecodeText(817, 20557, 17);
}

		public static string CachedText818()
{
	return DecodedTexts[818] ?? DecodeText(818, 20574, 9);
}

		public static string CachedText819()
{
	return DecodedTexts[819] ?? DecodeText(819, 20583, 3);
}

		public static string CachedText820()
{
	return DecodedTexts[820] ?? DecodeText(820, 20586, 20);
}

		public static string CachedText821()
{
	return DecodedTexts[821] ?? DecodeText(821, 20606, 14);
}

		public static string CachedText822()
{
	return DecodedTexts[822] ?? DecodeText(822, 20620, 3);
}

		public static string CachedText823()
{
	return DecodedTexts[823] ?? DecodeText(823, 20623, 3);
}

		public static string CachedText824()
{
	// Slots 822 through 826 all take length 3, so their starts step evenly through 20620, 20623,
	// 20626, 20629 and 20632.
	return DecodedTexts[824] ?? DecodeText(824, 20626, 3);
}

		public static string CachedText825()
{
	return DecodedTexts[825] ?? DecodeText(825, 20629, 3);
}

		public static string CachedText826()
{
	return DecodedTexts[826] ?? DecodeText(826, 20632, 3);
}

		public static string CachedText827()
{
	return DecodedTexts[827] ?? DecodeText(827, 20635, 6);
}

		public static string CachedText828()
{
	// Slot 828 is the only length-1 entry in the first run: 20641 + 1 = 20642 is the start of slot
	// 829.
	return DecodedTexts[828] ?? DecodeText(828, 20641, 1);
}

		public static string CachedText829()
{
	return DecodedTexts[829] ?? DecodeText(829, 20642, 2);
}

		public static string CachedText830()
{
	return DecodedTexts[830] ?? DecodeText(830, 20644, 12);
}

		public static string GetString831()
{
	// Names return to GetString at slot 831 while slot numbers continue from 830, and 20644 + 12 =
	// 20656 carries the chain across the rename.
	return DecodedTexts[831] ?? DecodeText(831, 20656, 7);
}

		public static string GetString832()
{
	return DecodedTexts[832] ?? DecodeText(832, 20663, 9);
}

		public static string GetString833()
{
	return DecodedTexts[833] ?? DecodeText(833, 20672, 9);
}

		public static string GetString834()
{
	// This is the last declared range: 20681 + 11 puts its end at 20692.
	return DecodedTexts[834] ?? DecodeText(834, 20681, 11);
}

		public static string asn()
{
	// Slot 835 does not continue from the end of slot 834. Instead it opens a second run at 16427,
	// below all of the first run, and from here the starts chain again: 16427 + 1 = 16428 for slot
	// 836.
	return DecodedTexts[835] ?? DecodeText(835, 16427, 1);
}

		public static string atb()
{
	return DecodedTexts[836] ?? DecodeText(836, 16428, 10);
}

		public static string ate()
{
	return DecodedTexts[837] ?? DecodeText(837, 16438, 14);
}

		public static string atf()
{
	return DecodedTexts[838] ?? DecodeText(838, 16452, 23);
}

		public static string atg()
{
	return DecodedTexts[839] ?? DecodeText(839, 16475, 2);
}

		public static string ath()
{
	return DecodedTexts[840] ?? DecodeText(840, 16477, 9);
}

		public static string ati()
{
	return DecodedTexts[841] ?? DecodeText(841, 16486, 19);
}

		public static string atj()
{
	return DecodedTexts[842] ?? DecodeText(842, 16505, 13);
}

		public static string bad()
{
	// Slot 843 has the widest span in the file, 78, so slot 844 starts at 16518 + 78 = 16596.
	return DecodedTexts[843] ?? DecodeText(843, 16518, 78);
}

		public static string bae()
{
	return DecodedTexts[844] ?? DecodeText(844, 16596, 17);
}

		public static string baf()
{
	return DecodedTexts[845] ?? DecodeText(845, 16613, 6);
}

		public static string bag()
{
	return DecodedTexts[846] ?? DecodeText(846, 16619, 11);
}

		public static string bah()
{
	return DecodedTexts[847] ?? DecodeText(847, 16630, 16);
}

		public static string bai()
{
	return DecodedTexts[848] ?? DecodeText(848, 16646, 3);
}

		public static string baj()
{
	return DecodedTexts[849] ?? DecodeText(849, 16649, 26);
}

		public static string bak()
{
	return DecodedTexts[850] ?? DecodeText(850, 16675, 24);
}

		public static string bal()
{
	return DecodedTexts[851] ?? DecodeText(851, 16699, 5);
}

		public static string bam()
{
	return DecodedTexts[852] ?? DecodeText(852, 16704, 14);
}

		public static string ban()
{
	return DecodedTexts[853] ?? DecodeText(853, 16718, 11);
}

		public static string bao()
{
	return DecodedTexts[854] ?? DecodeText(854, 16729, 4);
}

		public static string bap()
{
	return DecodedTexts[855] ?? DecodeText(855, 16733, 9);
}

		public static string baq()
{
	// Slots 856 and 857 chain as 16742 + 6 = 16748, then 16748 + 10 = 16758 for slot 858.
	return DecodedTexts[856] ?? DecodeText(856, 16742, 6);
}

		public static string bar()
{
	return DecodedTexts[857] ?? DecodeText(857, 16748, 10);
}

		public static string bas()
{
	return DecodedTexts[858] ?? DecodeText(858, 16758, 20);
}

		public static string bat()
{
	return DecodedTexts[859] ?? DecodeText(859, 16778, 22);
}

		public static string bau()
{
	return DecodedTexts[860] ?? DecodeText(860, 16800, 20);
}

		public static string bav()
{
	return DecodedTexts[861] ?? DecodeText(861, 16820, 17);
}

		public static string baw()
{
	return DecodedTexts[862] ?? DecodeText(862, 16837, 21);
}

		public static string bax()
{
	return DecodedTexts[863] ?? DecodeText(863, 16858, 11);
}

		public static string bay()
{
	return DecodedTexts[864] ?? DecodeText(864, 16869, 22);
}

		public static string baz()
{
	return DecodedTexts[865] ?? DecodeText(865, 16891, 20);
}

		public static string bba()
{
	return DecodedTexts[866] ?? DecodeText(866, 16911, 24);
}

		public static string bbb()
{
	return DecodedTexts[867] ?? DecodeText(867, 16935, 19);
}

		public static string bbc()
{
	// Slot 868 runs from 16954 to 16983, which is where slot 869 begins with its 32-wide span.
	return DecodedTexts[868] ?? DecodeText(868, 16954, 29);
}

		public static string bbd()
{
	return DecodedTexts[869] ?? DecodeText(869, 16983, 32);
}

		public static string bbe()
{
	return DecodedTexts[870] ?? DecodeText(870, 17015, 9);
}

		public static string bbf()
{
	return DecodedTexts[871] ?? DecodeText(871, 17024, 9);
}

		public static string bbg()
{
	return DecodedTexts[872] ?? DecodeText(872, 17033, 16);
}

		public static string bbh()
{
	return DecodedTexts[873] ?? DecodeText(873, 17049, 20);
}

		public static string bbi()
{
	return DecodedTexts[874] ?? DecodeText(874, 17069, 18);
}

		public static string bbj()
{
	return DecodedTexts[875] ?? DecodeText(875, 17087, 21);
}

		public static string bbk()
{
	return DecodedTexts[876] ?? DecodeText(876, 17108, 11);
}

		public static string bbl()
{
	return DecodedTexts[877] ?? DecodeText(877, 17119, 18);
}

		public static string bbm()
{
	return DecodedTexts[878] ?? DecodeText(878, 17137, 24);
}

		public static string bbn()
{
	// The second-widest span in this run, 39, ends at 17161 + 39 = 17200, the start of slot 880.
	return DecodedTexts[879] ?? DecodeText(879, 17161, 39);
}

		public static string bbo()
{
	return DecodedTexts[880] ?? DecodeText(880, 17200, 10);
}

		public static string bbp()
{
	return DecodedTexts[881] ?? DecodeText(881, 17210, 10);
}

		public static string bbq()
{
	return DecodedTexts[882] ?? DecodeText(882, 17220, 9);
}

		public static string bbr()
{
	return DecodedTexts[883] ?? DecodeText(883, 17229, 9);
}

		public static string bbs()
{
	// Slot 884 covers 17238 to 17243, and slot 885 picks up from there.
	return DecodedTexts[884] ?? DecodeText(884, 17238, 5);
}

		public static string bbt()
{
	return DecodedTexts[885] ?? DecodeText(885, 17243, 11);
}

		public static string bbu()
{
	return DecodedTexts[886] ?? DecodeText(886, 17254, 11);
}

		public static string bbv()
{
	return DecodedTexts[887] ?? DecodeText(887, 17265, 13);
}

		public static string bbw()
{
	return DecodedTexts[888] ?? DecodeText(888, 17278, 11);
}

		public static string bbx()
{
	return DecodedTexts[889] ?? DecodeText(889, 17289, 14);
}

		public static string bby()
{
	return DecodedTexts[890] ?? DecodeText(890, 17303, 12);
}

		public static string bbz()
{
	return DecodedTexts[891] ?? DecodeText(891, 17315, 4);
}

		public static string bca()
{
	return DecodedTexts[892] ?? DecodeText(892, 17319, 9);
}

		public static string bcb()
{
	return DecodedTexts[893] ?? DecodeText(893, 17328, 8);
}

		public static string bcc()
{
	// Slots 894 to 896 alternate lengths 2, 3 and 2, giving starts 17336, 17338 and 17341, and
	// then 17343 for slot 897.
	return DecodedTexts[894] ?? DecodeText(894, 17336, 2);
}

		public static string bcd()
{
	return DecodedTexts[895] ?? DecodeText(895, 17338, 3);
}

		public static string bce()
{
	return DecodedTexts[896] ?? DecodeText(896, 17341, 2);
}

		public static string bcf()
{
	return DecodedTexts[897] ?? DecodeText(897, 17343, 11);
}

		public static string bcg()
{
	// Slot 898 is the last slot exposed here. 17354 + 10 ends the second run at 17364, still below
	// 19724, so the two runs' spans never overlap.
	return DecodedTexts[898] ?? DecodeText(898, 17354, 10);
}
	}
}
