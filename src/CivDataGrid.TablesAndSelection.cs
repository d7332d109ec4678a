/*
 * Fills an array of civdata value records (press, ElapsedTime, InjectedQuantity) with constants
 * read from ResourceAccess, then either exports it to a file or turns it into correction values
 * that go to CodeEncoder. SaveInjectorData and ExportTable each copy Entries into a fresh array,
 * decode a parameter list with TargetCorrector and pass both to CorrectCivilFile; SaveInjectorData
 * also sets a status text and writes a text report through WriteReportFile. The other methods scan
 * the injector or pump result lists for the first selected, unexecuted entry, compute accepted and
 * coding flow limits, and send channel, limit, debug-flag and gain frames through
 * PumpCommandSender. They share Entries, ChannelNumber, ResultIndex and CurrentTestIndex:
 * SelectInjectorTest and SelectPumpTest set the indices that ComputeFlowLimits, ApplyTestSettings
 * and ApplyPumpSettings later read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Ixrora;

internal partial class CivDataGrid
{
	/// <summary>
	/// Builds the table in three passes: press by index band, then ElapsedTime for each listed
	/// index, then InjectedQuantity from one of two value sets chosen by export. When export is
	/// true the table goes to ExportTable and the method returns before anything is encoded;
	/// otherwise a copy goes through ComputeCorrectionValues to CodeEncoder. Every index comes from
	/// GetInt, so any key whose value is not below the GetInt(155) length throws
	/// IndexOutOfRangeException partway through, and the table is left half-filled.
	/// </summary>
	private void BuildInjectorTable(bool export)
	{
		// ChannelNumber is read later by SaveInjectorData through MainWindow.GetOrCode; the byte
		// cast keeps only the low 8 bits of the resource value in an unchecked context.
		this.ChannelNumber = (byte)ResourceAccess.GetInt(4);
		// A new array replaces any earlier Entries, so no values carry over between calls. Slots
		// that no line below writes keep zero in all three fields and still go through the copy
		// and report loops.
		this.Entries = new civdata[ResourceAccess.GetInt(155)];
		// This is a ref local, so the write on the next line lands directly in the array element
		// and not in a copy.
		ref civdata reference = ref this.Entries[ResourceAccess.GetInt(1)];
		reference.press = ResourceAccess.GetInt(192);
		this.Entries[ResourceAccess.GetInt(1)].ElapsedTime = ResourceAccess.GetFloat(11);
		// This and the next three loops give press its value in contiguous bands: [GetInt(4),
		// GetInt(6)), [GetInt(6), GetInt(69)), [GetInt(69), GetInt(84)) and [GetInt(84),
		// GetInt(89)). Each band ends where the next one starts, so an index gets press from only
		// one band as long as those bounds increase.
		for (int i = ResourceAccess.GetInt(4); i < ResourceAccess.GetInt(6); i += ResourceAccess.GetInt(4))
		{
			this.Entries[i].press = ResourceAccess.GetInt(164);
		}
		// ElapsedTime is then set index by index within the first band. The index keys are not
		// written in ascending order, so each line is a separate index-to-value pair and cannot be
		// rebuilt as a loop from the keys.
		this.Entries[ResourceAccess.GetInt(4)].ElapsedTime = ResourceAccess.GetFloat(102);
		this.Entries[ResourceAccess.GetInt(3)].ElapsedTime = ResourceAccess.GetFloat(306);
		this.Entries[ResourceAccess.GetInt(11)].ElapsedTime = ResourceAccess.GetFloat(103);
		this.Entries[ResourceAccess.GetInt(12)].ElapsedTime = ResourceAccess.GetFloat(104);
		this.Entries[ResourceAccess.GetInt(10)].ElapsedTime = ResourceAccess.GetFloat(114);
		this.Entries[ResourceAccess.GetInt(24)].ElapsedTime = ResourceAccess.GetFloat(128);
		this.Entries[ResourceAccess.GetInt(42)].ElapsedTime = ResourceAccess.GetFloat(307);
		// The second band's press value comes from GetInt(165).
		for (int i = ResourceAccess.GetInt(6); i < ResourceAccess.GetInt(69); i += ResourceAccess.GetInt(4))
		{
			this.Entries[i].press = ResourceAccess.GetInt(165);
		}
		// The first index of the second, third and fourth bands each gets ElapsedTime from
		// GetFloat(143), and the entry after it gets GetFloat(308), so these bands share part of
		// their timing layout.
		this.Entries[ResourceAccess.GetInt(6)].ElapsedTime = ResourceAccess.GetFloat(143);
		this.Entries[ResourceAccess.GetInt(43)].ElapsedTime = ResourceAccess.GetFloat(308);
		this.Entries[ResourceAccess.GetInt(46)].ElapsedTime = ResourceAccess.GetFloat(131);
		this.Entries[ResourceAccess.GetInt(47)].ElapsedTime = ResourceAccess.GetFloat(132);
		this.Entries[ResourceAccess.GetInt(44)].ElapsedTime = ResourceAccess.GetFloat(100);
		this.Entries[ResourceAccess.GetInt(48)].ElapsedTime = ResourceAccess.GetFloat(101);
		this.Entries[ResourceAccess.GetInt(49)].ElapsedTime = ResourceAccess.GetFloat(102);
		this.Entries[ResourceAccess.GetInt(50)].ElapsedTime = ResourceAccess.GetFloat(104);
		this.Entries[ResourceAccess.GetInt(29)].ElapsedTime = ResourceAccess.GetFloat(105);
		this.Entries[ResourceAccess.GetInt(51)].ElapsedTime = ResourceAccess.GetFloat(106);
		this.Entries[ResourceAccess.GetInt(52)].ElapsedTime = ResourceAccess.GetFloat(108);
		this.Entries[ResourceAccess.GetInt(53)].ElapsedTime = ResourceAccess.GetFloat(133);
		this.Entries[ResourceAccess.GetInt(55)].ElapsedTime = ResourceAccess.GetFloat(109);
		this.Entries[ResourceAccess.GetInt(57)].ElapsedTime = ResourceAccess.GetFloat(110);
		this.Entries[ResourceAccess.GetInt(59)].ElapsedTime = ResourceAccess.GetFloat(11);
		this.Entries[ResourceAccess.GetInt(61)].ElapsedTime = ResourceAccess.GetFloat(111);
		this.Entries[ResourceAccess.GetInt(63)].ElapsedTime = ResourceAccess.GetFloat(112);
		this.Entries[ResourceAccess.GetInt(65)].ElapsedTime = ResourceAccess.GetFloat(114);
		this.Entries[ResourceAccess.GetInt(67)].ElapsedTime = ResourceAccess.GetFloat(116);
		// Third band, with press from GetInt(162).
		for (int i = ResourceAccess.GetInt(69); i < ResourceAccess.GetInt(84); i += ResourceAccess.GetInt(4))
		{
			this.Entries[i].press = ResourceAccess.GetInt(162);
		}
		this.Entries[ResourceAccess.GetInt(69)].ElapsedTime = ResourceAccess.GetFloat(143);
		this.Entries[ResourceAccess.GetInt(70)].ElapsedTime = ResourceAccess.GetFloat(308);
		this.Entries[ResourceAccess.GetInt(72)].ElapsedTime = ResourceAccess.GetFloat(131);
		this.Entries[ResourceAccess.GetInt(33)].ElapsedTime = ResourceAccess.GetFloat(100);
		this.Entries[ResourceAccess.GetInt(64)].ElapsedTime = ResourceAccess.GetFloat(102);
		this.Entries[ResourceAccess.GetInt(76)].ElapsedTime = ResourceAccess.GetFloat(103);
		this.Entries[ResourceAccess.GetInt(78)].ElapsedTime = ResourceAccess.GetFloat(104);
		this.Entries[ResourceAccess.GetInt(79)].ElapsedTime = ResourceAccess.GetFloat(105);
		this.Entries[ResourceAccess.GetInt(71)].ElapsedTime = ResourceAccess.GetFloat(106);
		this.Entries[ResourceAccess.GetInt(81)].ElapsedTime = ResourceAccess.GetFloat(108);
		this.Entries[ResourceAccess.GetInt(83)].ElapsedTime = ResourceAccess.GetFloat(109);
		this.Entries[ResourceAccess.GetInt(85)].ElapsedTime = ResourceAccess.GetFloat(110);
		this.Entries[ResourceAccess.GetInt(86)].ElapsedTime = ResourceAccess.GetFloat(11);
		this.Entries[ResourceAccess.GetInt(87)].ElapsedTime = ResourceAccess.GetFloat(111);
		this.Entries[ResourceAccess.GetInt(88)].ElapsedTime = ResourceAccess.GetFloat(112);
		this.Entries[ResourceAccess.GetInt(90)].ElapsedTime = ResourceAccess.GetFloat(114);
		this.Entries[ResourceAccess.GetInt(92)].ElapsedTime = ResourceAccess.GetFloat(116);
		// Fourth band, with press from GetInt(163). Its upper bound GetInt(89) is lower than
		// several indices written below, such as GetInt(96) and GetInt(114), so those entries get
		// ElapsedTime and InjectedQuantity but keep press at zero unless an earlier band covered
		// them.
		for (int i = ResourceAccess.GetInt(84); i < ResourceAccess.GetInt(89); i += ResourceAccess.GetInt(4))
		{
			this.Entries[i].press = ResourceAccess.GetInt(163);
		}
		this.Entries[ResourceAccess.GetInt(84)].ElapsedTime = ResourceAccess.GetFloat(143);
		this.Entries[ResourceAccess.GetInt(93)].ElapsedTime = ResourceAccess.GetFloat(308);
		this.Entries[ResourceAccess.GetInt(94)].ElapsedTime = ResourceAccess.GetFloat(131);
		this.Entries[ResourceAccess.GetInt(96)].ElapsedTime = ResourceAccess.GetFloat(309);
		this.Entries[ResourceAccess.GetInt(97)].ElapsedTime = ResourceAccess.GetFloat(132);
		this.Entries[ResourceAccess.GetInt(98)].ElapsedTime = ResourceAccess.GetFloat(100);
		this.Entries[ResourceAccess.GetInt(100)].ElapsedTime = ResourceAccess.GetFloat(102);
		this.Entries[ResourceAccess.GetInt(102)].ElapsedTime = ResourceAccess.GetFloat(103);
		this.Entries[ResourceAccess.GetInt(104)].ElapsedTime = ResourceAccess.GetFloat(104);
		this.Entries[ResourceAccess.GetInt(54)].ElapsedTime = ResourceAccess.GetFloat(105);
		this.Entries[ResourceAccess.GetInt(80)].ElapsedTime = ResourceAccess.GetFloat(106);
		this.Entries[ResourceAccess.GetInt(101)].ElapsedTime = ResourceAccess.GetFloat(108);
		this.Entries[ResourceAccess.GetInt(73)].ElapsedTime = ResourceAccess.GetFloat(109);
		this.Entries[ResourceAccess.GetInt(108)].ElapsedTime = ResourceAccess.GetFloat(110);
		this.Entries[ResourceAccess.GetInt(110)].ElapsedTime = ResourceAccess.GetFloat(11);
		this.Entries[ResourceAccess.GetInt(74)].ElapsedTime = ResourceAccess.GetFloat(112);
		this.Entries[ResourceAccess.GetInt(56)].ElapsedTime = ResourceAccess.GetFloat(114);
		this.Entries[ResourceAccess.GetInt(114)].ElapsedTime = ResourceAccess.GetFloat(116);
		// The export branch sets the same set of indices as the non-export branch below, but from
		// a different group of float keys. Several entries in this group share GetFloat(9), the
		// same key ComputeFlowLimits uses as its lower bound.
		if (export)
		{
			this.Entries[ResourceAccess.GetInt(1)].InjectedQuantity = ResourceAccess.GetFloat(9);
			this.Entries[ResourceAccess.GetInt(4)].InjectedQuantity = ResourceAccess.GetFloat(9);
			this.Entries[ResourceAccess.GetInt(3)].InjectedQuantity = ResourceAccess.GetFloat(48);
			this.Entries[ResourceAccess.GetInt(11)].InjectedQuantity = ResourceAccess.GetFloat(310);
			this.Entries[ResourceAccess.GetInt(12)].InjectedQuantity = ResourceAccess.GetFloat(8);
			this.Entries[ResourceAccess.GetInt(10)].InjectedQuantity = ResourceAccess.GetFloat(311);
			this.Entries[ResourceAccess.GetInt(24)].InjectedQuantity = ResourceAccess.GetFloat(312);
			this.Entries[ResourceAccess.GetInt(42)].InjectedQuantity = ResourceAccess.GetFloat(313);
			this.Entries[ResourceAccess.GetInt(6)].InjectedQuantity = ResourceAccess.GetFloat(9);
			this.Entries[ResourceAccess.GetInt(43)].InjectedQuantity = ResourceAccess.GetFloat(9);
			this.Entries[ResourceAccess.GetInt(46)].InjectedQuantity = ResourceAccess.GetFloat(9);
			this.Entries[ResourceAccess.GetInt(47)].InjectedQuantity = ResourceAccess.GetFloat(9);
			this.Entries[ResourceAccess.GetInt(44)].InjectedQuantity = ResourceAccess.GetFloat(25);
			this.Entries[ResourceAccess.GetInt(48)].InjectedQuantity = ResourceAccess.GetFloat(314);
			this.Entries[ResourceAccess.GetInt(49)].InjectedQuantity = ResourceAccess.GetFloat(315);
			this.Entries[ResourceAccess.GetInt(50)].InjectedQuantity = ResourceAccess.GetFloat(316);
			this.Entries[ResourceAccess.GetInt(29)].InjectedQuantity = ResourceAccess.GetFloat(91);
			this.Entries[ResourceAccess.GetInt(51)].InjectedQuantity = ResourceAccess.GetFloat(317);
			this.Entries[ResourceAccess.GetInt(52)].InjectedQuantity = ResourceAccess.GetFloat(318);
			this.Entries[ResourceAccess.GetInt(53)].InjectedQuantity = ResourceAccess.GetFloat(319);
			this.Entries[ResourceAccess.GetInt(55)].InjectedQuantity = ResourceAccess.GetFloat(320);
			this.Entries[ResourceAccess.GetInt(57)].InjectedQuantity = ResourceAccess.GetFloat(321);
			this.Entries[ResourceAccess.GetInt(59)].InjectedQuantity = ResourceAccess.GetFloat(322);
			this.Entries[ResourceAccess.GetInt(61)].InjectedQuantity = ResourceAccess.GetFloat(323);
			this.Entries[ResourceAccess.GetInt(63)].InjectedQuantity = ResourceAccess.GetFloat(324);
			this.Entries[ResourceAccess.GetInt(65)].InjectedQuantity = ResourceAccess.GetFloat(325);
			this.Entries[ResourceAccess.GetInt(67)].InjectedQuantity = ResourceAccess.GetFloat(326);
			this.Entries[ResourceAccess.GetInt(69)].InjectedQuantity = ResourceAccess.GetFloat(9);
			this.Entries[ResourceAccess.GetInt(70)].InjectedQuantity = ResourceAccess.GetFloat(9);
			this.Entries[ResourceAccess.GetInt(72)].InjectedQuantity = ResourceAccess.GetFloat(9);
			this.Entries[ResourceAccess.GetInt(33)].InjectedQuantity = ResourceAccess.GetFloat(147);
			this.Entries[ResourceAccess.GetInt(64)].InjectedQuantity = ResourceAccess.GetFloat(327);
			this.Entries[ResourceAccess.GetInt(76)].InjectedQuantity = ResourceAccess.GetFloat(328);
			this.Entries[ResourceAccess.GetInt(78)].InjectedQuantity = ResourceAccess.GetFloat(329);
			this.Entries[ResourceAccess.GetInt(79)].InjectedQuantity = ResourceAccess.GetFloat(330);
			this.Entries[ResourceAccess.GetInt(71)].InjectedQuantity = ResourceAccess.GetFloat(331);
			this.Entries[ResourceAccess.GetInt(81)].InjectedQuantity = ResourceAccess.GetFloat(176);
			this.Entries[ResourceAccess.GetInt(83)].InjectedQuantity = ResourceAccess.GetFloat(332);
			this.Entries[ResourceAccess.GetInt(85)].InjectedQuantity = ResourceAccess.GetFloat(333);
			this.Entries[ResourceAccess.GetInt(86)].InjectedQuantity = ResourceAccess.GetFloat(334);
			this.Entries[ResourceAccess.GetInt(87)].InjectedQuantity = ResourceAccess.GetFloat(335);
			this.Entries[ResourceAccess.GetInt(88)].InjectedQuantity = ResourceAccess.GetFloat(336);
			this.Entries[ResourceAccess.GetInt(90)].InjectedQuantity = ResourceAccess.GetFloat(337);
			this.Entries[ResourceAccess.GetInt(92)].InjectedQuantity = ResourceAccess.GetFloat(338);
			this.Entries[ResourceAccess.GetInt(84)].InjectedQuantity = ResourceAccess.GetFloat(9);
			this.Entries[ResourceAccess.GetInt(93)].InjectedQuantity = ResourceAccess.GetFloat(9);
			this.Entries[ResourceAccess.GetInt(94)].InjectedQuantity = ResourceAccess.GetFloat(9);
			this.Entries[ResourceAccess.GetInt(96)].InjectedQuantity = ResourceAccess.GetFloat(8);
			this.Entries[ResourceAccess.GetInt(97)].InjectedQuantity = ResourceAccess.GetFloat(339);
			this.Entries[ResourceAccess.GetInt(98)].InjectedQuantity = ResourceAccess.GetFloat(340);
			this.Entries[ResourceAccess.GetInt(100)].InjectedQuantity = ResourceAccess.GetFloat(341);
			this.Entries[ResourceAccess.GetInt(102)].InjectedQuantity = ResourceAccess.GetFloat(342);
			this.Entries[ResourceAccess.GetInt(104)].InjectedQuantity = ResourceAccess.GetFloat(343);
			this.Entries[ResourceAccess.GetInt(54)].InjectedQuantity = ResourceAccess.GetFloat(344);
			this.Entries[ResourceAccess.GetInt(80)].InjectedQuantity = ResourceAccess.GetFloat(345);
			this.Entries[ResourceAccess.GetInt(101)].InjectedQuantity = ResourceAccess.GetFloat(10);
			this.Entries[ResourceAccess.GetInt(73)].InjectedQuantity = ResourceAccess.GetFloat(346);
			this.Entries[ResourceAccess.GetInt(108)].InjectedQuantity = ResourceAccess.GetFloat(347);
			this.Entries[ResourceAccess.GetInt(110)].InjectedQuantity = ResourceAccess.GetFloat(348);
			this.Entries[ResourceAccess.GetInt(74)].InjectedQuantity = ResourceAccess.GetFloat(349);
			this.Entries[ResourceAccess.GetInt(56)].InjectedQuantity = ResourceAccess.GetFloat(350);
			this.Entries[ResourceAccess.GetInt(114)].InjectedQuantity = ResourceAccess.GetFloat(351);
			// The export source, output path, response time GetInt(194) and parameter code from
			// key 5427 all come from resources, not from the current channel. The return then
			// skips the copy and CodeEncoder step entirely.
			string sourceFile = StringResources.LookupString(5500);
			string outputPath = StringResources.LookupString(5471);
			this.ExportTable(sourceFile, outputPath, ResourceAccess.GetInt(194), StringResources.LookupString(5427));
			return;
		}
		// The non-export quantities come mostly from consecutive keys 156 and 197 to 255, with
		// GetFloat(9) used for two entries.
		this.Entries[ResourceAccess.GetInt(1)].InjectedQuantity = ResourceAccess.GetFloat(156);
		this.Entries[ResourceAccess.GetInt(4)].InjectedQuantity = ResourceAccess.GetFloat(197);
		this.Entries[ResourceAccess.GetInt(3)].InjectedQuantity = ResourceAccess.GetFloat(198);
		this.Entries[ResourceAccess.GetInt(11)].InjectedQuantity = ResourceAccess.GetFloat(199);
		this.Entries[ResourceAccess.GetInt(12)].InjectedQuantity = ResourceAccess.GetFloat(200);
		this.Entries[ResourceAccess.GetInt(10)].InjectedQuantity = ResourceAccess.GetFloat(201);
		this.Entries[ResourceAccess.GetInt(24)].InjectedQuantity = ResourceAccess.GetFloat(202);
		this.Entries[ResourceAccess.GetInt(42)].InjectedQuantity = ResourceAccess.GetFloat(203);
		this.Entries[ResourceAccess.GetInt(6)].InjectedQuantity = ResourceAccess.GetFloat(204);
		this.Entries[ResourceAccess.GetInt(43)].InjectedQuantity = ResourceAccess.GetFloat(205);
		this.Entries[ResourceAccess.GetInt(46)].InjectedQuantity = ResourceAccess.GetFloat(206);
		this.Entries[ResourceAccess.GetInt(47)].InjectedQuantity = ResourceAccess.GetFloat(207);
		this.Entries[ResourceAccess.GetInt(44)].InjectedQuantity = ResourceAccess.GetFloat(208);
		this.Entries[ResourceAccess.GetInt(48)].InjectedQuantity = ResourceAccess.GetFloat(209);
		this.Entries[ResourceAccess.GetInt(49)].InjectedQuantity = ResourceAccess.GetFloat(210);
		this.Entries[ResourceAccess.GetInt(50)].InjectedQuantity = ResourceAccess.GetFloat(211);
		this.Entries[ResourceAccess.GetInt(29)].InjectedQuantity = ResourceAccess.GetFloat(212);
		this.Entries[ResourceAccess.GetInt(51)].InjectedQuantity = ResourceAccess.GetFloat(213);
		this.Entries[ResourceAccess.GetInt(52)].InjectedQuantity = ResourceAccess.GetFloat(214);
		this.Entries[ResourceAccess.GetInt(53)].InjectedQuantity = ResourceAccess.GetFloat(215);
		this.Entries[ResourceAccess.GetInt(55)].InjectedQuantity = ResourceAccess.GetFloat(216);
		this.Entries[ResourceAccess.GetInt(57)].InjectedQuantity = ResourceAccess.GetFloat(217);
		this.Entries[ResourceAccess.GetInt(59)].InjectedQuantity = ResourceAccess.GetFloat(218);
		this.Entries[ResourceAccess.GetInt(61)].InjectedQuantity = ResourceAccess.GetFloat(219);
		this.Entries[ResourceAccess.GetInt(63)].InjectedQuantity = ResourceAccess.GetFloat(220);
		this.Entries[ResourceAccess.GetInt(65)].InjectedQuantity = ResourceAccess.GetFloat(221);
		this.Entries[ResourceAccess.GetInt(67)].InjectedQuantity = ResourceAccess.GetFloat(222);
		this.Entries[ResourceAccess.GetInt(69)].InjectedQuantity = ResourceAccess.GetFloat(223);
		this.Entries[ResourceAccess.GetInt(70)].InjectedQuantity = ResourceAccess.GetFloat(224);
		this.Entries[ResourceAccess.GetInt(72)].InjectedQuantity = ResourceAccess.GetFloat(225);
		this.Entries[ResourceAccess.GetInt(33)].InjectedQuantity = ResourceAccess.GetFloat(226);
		this.Entries[ResourceAccess.GetInt(64)].InjectedQuantity = ResourceAccess.GetFloat(227);
		this.Entries[ResourceAccess.GetInt(76)].InjectedQuantity = ResourceAccess.GetFloat(9);
		this.Entries[ResourceAccess.GetInt(78)].InjectedQuantity = ResourceAccess.GetFloat(228);
		this.Entries[ResourceAccess.GetInt(79)].InjectedQuantity = ResourceAccess.GetFloat(229);
		this.Entries[ResourceAccess.GetInt(71)].InjectedQuantity = ResourceAccess.GetFloat(230);
		this.Entries[ResourceAccess.GetInt(81)].InjectedQuantity = ResourceAccess.GetFloat(231);
		this.Entries[ResourceAccess.GetInt(83)].InjectedQuantity = ResourceAccess.GetFloat(232);
		this.Entries[ResourceAccess.GetInt(85)].InjectedQuantity = ResourceAccess.GetFloat(233);
		this.Entries[ResourceAccess.GetInt(86)].InjectedQuantity = ResourceAccess.GetFloat(234);
		this.Entries[ResourceAccess.GetInt(87)].InjectedQuantity = ResourceAccess.GetFloat(235);
		this.Entries[ResourceAccess.GetInt(88)].InjectedQuantity = ResourceAccess.GetFloat(236);
		this.Entries[ResourceAccess.GetInt(90)].InjectedQuantity = ResourceAccess.GetFloat(237);
		this.Entries[ResourceAccess.GetInt(92)].InjectedQuantity = ResourceAccess.GetFloat(238);
		this.Entries[ResourceAccess.GetInt(84)].InjectedQuantity = ResourceAccess.GetFloat(239);
		this.Entries[ResourceAccess.GetInt(93)].InjectedQuantity = ResourceAccess.GetFloat(240);
		this.Entries[ResourceAccess.GetInt(94)].InjectedQuantity = ResourceAccess.GetFloat(241);
		this.Entries[ResourceAccess.GetInt(96)].InjectedQuantity = ResourceAccess.GetFloat(242);
		this.Entries[ResourceAccess.GetInt(97)].InjectedQuantity = ResourceAccess.GetFloat(243);
		this.Entries[ResourceAccess.GetInt(98)].InjectedQuantity = ResourceAccess.GetFloat(244);
		this.Entries[ResourceAccess.GetInt(100)].InjectedQuantity = ResourceAccess.GetFloat(245);
		this.Entries[ResourceAccess.GetInt(102)].InjectedQuantity = ResourceAccess.GetFloat(246);
		this.Entries[ResourceAccess.GetInt(104)].InjectedQuantity = ResourceAccess.GetFloat(247);
		this.Entries[ResourceAccess.GetInt(54)].InjectedQuantity = ResourceAccess.GetFloat(248);
		this.Entries[ResourceAccess.GetInt(80)].InjectedQuantity = ResourceAccess.GetFloat(249);
		this.Entries[ResourceAccess.GetInt(101)].InjectedQuantity = ResourceAccess.GetFloat(250);
		this.Entries[ResourceAccess.GetInt(73)].InjectedQuantity = ResourceAccess.GetFloat(251);
		this.Entries[ResourceAccess.GetInt(108)].InjectedQuantity = ResourceAccess.GetFloat(252);
		this.Entries[ResourceAccess.GetInt(110)].InjectedQuantity = ResourceAccess.GetFloat(253);
		this.Entries[ResourceAccess.GetInt(74)].InjectedQuantity = ResourceAccess.GetFloat(254);
		this.Entries[ResourceAccess.GetInt(56)].InjectedQuantity = ResourceAccess.GetFloat(255);
		this.Entries[ResourceAccess.GetInt(114)].InjectedQuantity = ResourceAccess.GetFloat(9);
		TargetCorrector corrector = new TargetCorrector();
		// Because civdata is a value type, each field-by-field copy gives ComputeCorrectionValues
		// its own values, and writes into copy cannot reach Entries.
		civdata[] copy = new civdata[this.Entries.Length];
		// Copying starts at the GetInt(1) index. Any slot below it stays at the default value in
		// copy.
		for (int i = ResourceAccess.GetInt(1); i < this.Entries.Length; i += ResourceAccess.GetInt(4))
		{
			copy[i].ElapsedTime = this.Entries[i].ElapsedTime;
			copy[i].press = this.Entries[i].press;
			copy[i].InjectedQuantity = this.Entries[i].InjectedQuantity;
		}
		string targetPath = StringResources.LookupString(5400);
		string familyPath = StringResources.LookupString(5617);
		// The correction list is built from the copy, the target path from key 5400, the family
		// path from key 5617 and GetInt(193), and it goes straight to EncodeList. Nothing from
		// this call is stored on the instance.
		CodeEncoder.EncodeList(corrector.ComputeCorrectionValues(copy, targetPath, familyPath, ResourceAccess.GetInt(193)));
	}

	/// <summary>
	/// Copies Entries, decodes parameters from the code stored for ChannelNumber, and corrects
	/// MainWindow.fileTrg into a path made from CodePrefix and the injector's OLD_CODICE. The
	/// boolean result only chooses which status resource is shown. The report is written afterwards
	/// whatever the correction returned.
	/// </summary>
	private void SaveInjectorData()
	{
		TargetCorrector corrector = new TargetCorrector();
		civdata[] array = new civdata[this.Entries.Length];
		// This while loop does the same copy as the for loops in BuildInjectorTable and
		// ExportTable: it starts at GetInt(1) and steps by GetInt(4).
		int i = ResourceAccess.GetInt(1);
		while (i < this.Entries.Length)
		{
			array[i].ElapsedTime = this.Entries[i].ElapsedTime;
			array[i].press = this.Entries[i].press;
			array[i].InjectedQuantity = this.Entries[i].InjectedQuantity;
			i += ResourceAccess.GetInt(4);
		}
		// The code is looked up by ChannelNumber, so it reflects whichever of BuildInjectorTable
		// or SelectInjectorTest last set that field.
		List<double> list = corrector.DecodeParameters(MainWindow.GetOrCode(this.ChannelNumber));
		string path = CivDataGrid.CodePrefix + ParamDataInj.current_InjectorData.OLD_CODICE;
		// ComputeAverageResponseTime is called here and again for the report instead of being
		// reused, so both calls must give the same value for the report to match the corrected
		// file.
		if (corrector.CorrectCivilFile(MainWindow.fileTrg, array, list, path, this.ComputeAverageResponseTime(ResourceAccess.GetInt(4) != 0)))
		{
			// The status text is a string taken from the application resource dictionary, keyed by
			// a looked-up resource name: this key on success, the else key on failure.
			this.statusText = (string)Application.Current.Resources[StringResources.LookupString(5589)];
		}
		else
		{
			this.statusText = (string)Application.Current.Resources[StringResources.LookupString(5580)];
		}
		// The file-name code comes from GetOrCode for the same channel used in the correction
		// above, so the report header matches the parameters that were decoded.
		this.WriteReportFile(MainWindow.GetOrCode(this.ChannelNumber), array, ParamDataInj.current_InjectorData.InjectorCode, this.ComputeAverageResponseTime(ResourceAccess.GetInt(4) != 0));
	}

	/// <summary>
	/// The same copy-and-correct path as SaveInjectorData, but the caller supplies the source file,
	/// output path, response time and parameter code. The success flag from CorrectCivilFile is
	/// discarded, and no status or report is produced.
	/// </summary>
	private void ExportTable(string sourceFile, string outputPath, int responseTime, string code)
	{
		TargetCorrector corrector = new TargetCorrector();
		civdata[] array = new civdata[this.Entries.Length];
		for (int i = ResourceAccess.GetInt(1); i < this.Entries.Length; i += ResourceAccess.GetInt(4))
		{
			array[i].ElapsedTime = this.Entries[i].ElapsedTime;
			array[i].press = this.Entries[i].press;
			array[i].InjectedQuantity = this.Entries[i].InjectedQuantity;
		}
		List<double> list = corrector.DecodeParameters(code);
		corrector.CorrectCivilFile(sourceFile, array, list, outputPath, responseTime);
	}

	/// <summary>
	/// Writes a header of injector code, parameter code and response time, then a blank line, a
	/// column header and one row per entry from index GetInt(1). The file name uses the current
	/// injector's InjectorCode and a timestamp, while the header line uses the injectorCode
	/// argument. Any exception is logged with its message only and is not rethrown, so callers
	/// cannot tell whether the report exists.
	/// </summary>
	private void WriteReportFile(string code, civdata[] entries, string injectorCode, int responseTime)
	{
		try
		{
			// StreamWriter with a path creates the file or overwrites an existing one. Two reports
			// whose timestamps format to the same text therefore end up in a single file, holding
			// the later report.
			StreamWriter streamWriter = new StreamWriter(string.Concat(new string[]
			{
				MainWindow.pathTrg,
				StringResources.LookupString(5573),
				ParamDataInj.current_InjectorData.InjectorCode,
				StringResources.LookupString(5562),
				DateTime.Now.ToString(StringResources.LookupString(5564)),
				StringResources.LookupString(5547)
			}));
			streamWriter.WriteLine(StringResources.LookupString(5536) + injectorCode);
			streamWriter.WriteLine(StringResources.LookupString(5520) + code);
			streamWriter.WriteLine(StringResources.LookupString(5504) + responseTime.ToString());
			streamWriter.WriteLine("");
			streamWriter.WriteLine(StringResources.LookupString(4735));
			// Each row is press, ElapsedTime and InjectedQuantity, each followed by the 4697
			// separator, so every row ends with a trailing separator. The numbers use ToString
			// with the current culture, which decides the decimal mark.
			for (int i = ResourceAccess.GetInt(1); i < entries.Length; i += ResourceAccess.GetInt(4))
			{
				streamWriter.Write(entries[i].press.ToString() + StringResources.LookupString(4697));
				streamWriter.Write(entries[i].ElapsedTime.ToString() + StringResources.LookupString(4697));
				streamWriter.Write(entries[i].InjectedQuantity.ToString() + StringResources.LookupString(4697));
				streamWriter.WriteLine("");
			}
			streamWriter.Flush();
			streamWriter.Close();
		}
		catch (Exception ex)
		{
			LoggingSetup.LogError(StringResources.LookupString(4699) + ex.Message);
		}
	}

	/// <summary>
	/// Derives the accepted flow window and the coding window for the test row at CurrentTestIndex,
	/// so a selection method must have set that index within current_InjectorTestDataList. The
	/// window is centred on a nominal flow, with a half width of nominal times range divided by
	/// GetFloat(0). For example, a nominal of 40 and a range/GetFloat(0) ratio of 0.05 give a half
	/// width of 2 and limits of 38 and 42.
	/// </summary>
	private void ComputeFlowLimits()
	{
		// The direct nominal and range are used only when the test name matches one of the two
		// looked-up names; every other test uses NominalFlow and FlowRange.
		bool direct = ResourceAccess.GetInt(1) != 0;
		string name = ParamDataInj.current_InjectorTestDataList[this.CurrentTestIndex].Name;
		if (name == StringResources.LookupString(4674) || name == StringResources.LookupString(4667))
		{
			direct = ResourceAccess.GetInt(4) != 0;
		}
		if (direct)
		{
			float halfWidth = ParamDataInj.current_InjectorTestDataList[this.CurrentTestIndex].DirectNominalFlow * (ParamDataInj.current_InjectorTestDataList[this.CurrentTestIndex].DirectFlowRange / ResourceAccess.GetFloat(0));
			this.MinAcceptedFlow = ParamDataInj.current_InjectorTestDataList[this.CurrentTestIndex].DirectNominalFlow - halfWidth;
			this.MaxAcceptedFlow = ParamDataInj.current_InjectorTestDataList[this.CurrentTestIndex].DirectNominalFlow + halfWidth;
		}
		else
		{
			float halfWidth = ParamDataInj.current_InjectorTestDataList[this.CurrentTestIndex].NominalFlow * (ParamDataInj.current_InjectorTestDataList[this.CurrentTestIndex].FlowRange / ResourceAccess.GetFloat(0));
			this.MinAcceptedFlow = ParamDataInj.current_InjectorTestDataList[this.CurrentTestIndex].NominalFlow - halfWidth;
			this.MaxAcceptedFlow = ParamDataInj.current_InjectorTestDataList[this.CurrentTestIndex].NominalFlow + halfWidth;
		}
		// When a coding range above GetFloat(9) is set, the coding window is NominalFlow plus or
		// minus CodingFlowRange taken as an absolute amount, not scaled like the accepted window.
		// It is centred on NominalFlow even when the direct values set the accepted window.
		if (ParamDataInj.current_InjectorTestDataList[this.CurrentTestIndex].CodingFlowRange > ResourceAccess.GetFloat(9))
		{
			this.CodingMinFlow = ParamDataInj.current_InjectorTestDataList[this.CurrentTestIndex].NominalFlow - ParamDataInj.current_InjectorTestDataList[this.CurrentTestIndex].CodingFlowRange;
			this.CodingMaxFlow = ParamDataInj.current_InjectorTestDataList[this.CurrentTestIndex].NominalFlow + ParamDataInj.current_InjectorTestDataList[this.CurrentTestIndex].CodingFlowRange;
		}
		else
		{
			// With no coding range set, the coding window copies the accepted limits before the
			// clamp below, so it keeps the unclamped values.
			this.CodingMinFlow = this.MinAcceptedFlow;
			this.CodingMaxFlow = this.MaxAcceptedFlow;
		}
		// If the lower limit falls below GetFloat(9), both accepted limits collapse to GetFloat(9)
		// and the window becomes a single value.
		if (this.MinAcceptedFlow < ResourceAccess.GetFloat(9))
		{
			this.MinAcceptedFlow = ResourceAccess.GetFloat(9);
			this.MaxAcceptedFlow = ResourceAccess.GetFloat(9);
		}
	}

	/// <summary>
	/// Walks injectionResults in list order and takes the first result that is selected and not yet
	/// executed. ResultIndex becomes that result's position, and CurrentTestIndex becomes the
	/// position modulo the test count. For example, position 6 with 4 test rows gives test row 2.
	/// With no match, the method returns a new empty ResultTestInj, CurrentTestIndex stays at
	/// GetInt(1), ResultIndex ends past the last entry, and ChannelNumber is unchanged. An empty
	/// test list throws DivideByZeroException, but only when a match is found.
	/// </summary>
	private ResultTestInj SelectInjectorTest()
	{
		ResultTestInj result = new ResultTestInj();
		this.ResultIndex = ResourceAccess.GetInt(1);
		this.CurrentTestIndex = ResourceAccess.GetInt(1);
		using (List<ResultTestInj>.Enumerator enumerator = this.injectionResults.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ResultTestInj current = enumerator.Current;
				if (!current.isExecuted && current.isSelect)
				{
					result = current;
					this.ChannelNumber = current.channel;
					int count = ParamDataInj.current_InjectorTestDataList.Count;
					this.CurrentTestIndex = this.ResultIndex % count;
					break;
				}
				this.ResultIndex += ResourceAccess.GetInt(4);
			}
		}
		return result;
	}

	/// <summary>
	/// Runs the same scan as SelectInjectorTest but only returns the channel, with no field
	/// changes; GetInt(1) is returned when no result qualifies.
	/// </summary>
	private byte GetSelectedChannel()
	{
		byte channel = (byte)ResourceAccess.GetInt(1);
		using (List<ResultTestInj>.Enumerator enumerator = this.injectionResults.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ResultTestInj current = enumerator.Current;
				if (!current.isExecuted && current.isSelect)
				{
					channel = current.channel;
					break;
				}
			}
		}
		return channel;
	}

	/// <summary>
	/// Computes the same position-modulo-count test row as SelectInjectorTest without writing
	/// ResultIndex or CurrentTestIndex, so it can be called without disturbing the current
	/// selection.
	/// </summary>
	private int FindSelectedTestIndex()
	{
		int testRow = ResourceAccess.GetInt(1);
		int count = ParamDataInj.current_InjectorTestDataList.Count;
		int position = ResourceAccess.GetInt(1);
		using (List<ResultTestInj>.Enumerator enumerator = this.injectionResults.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ResultTestInj current = enumerator.Current;
				if (!current.isExecuted && current.isSelect)
				{
					testRow = position % count;
					break;
				}
				position += ResourceAccess.GetInt(4);
			}
		}
		return testRow;
	}

	/// <summary>
	/// The pump counterpart of SelectInjectorTest, scanning pumpResults against
	/// current_PumpTestDataList; it does not touch ChannelNumber. ApplyPumpSettings indexes the
	/// pump test list with the raw ResultIndex left here, not with the modulo value.
	/// </summary>
	private ResultTestPump SelectPumpTest()
	{
		ResultTestPump result = new ResultTestPump();
		this.ResultIndex = ResourceAccess.GetInt(1);
		this.CurrentTestIndex = ResourceAccess.GetInt(1);
		using (List<ResultTestPump>.Enumerator enumerator = this.pumpResults.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ResultTestPump current = enumerator.Current;
				if (!current.isExecuted && current.isSelect)
				{
					result = current;
					int count = ParamDataPump.current_PumpTestDataList.Count;
					this.CurrentTestIndex = this.ResultIndex % count;
					break;
				}
				this.ResultIndex += ResourceAccess.GetInt(4);
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the position of the first selected, unexecuted pump result other than excludedIndex.
	/// When none exists it returns GetInt(1), the same value the scan starts from, so a caller
	/// cannot tell "none found" from a match at the first position.
	/// </summary>
	private int FindFreePumpSlot(int excludedIndex)
	{
		int position = ResourceAccess.GetInt(1);
		bool found = ResourceAccess.GetInt(1) != 0;
		using (List<ResultTestPump>.Enumerator enumerator = this.pumpResults.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ResultTestPump current = enumerator.Current;
				if (!current.isExecuted && current.isSelect && excludedIndex != position)
				{
					found = ResourceAccess.GetInt(4) != 0;
					break;
				}
				position += ResourceAccess.GetInt(4);
			}
		}
		if (!found)
		{
			position = ResourceAccess.GetInt(1);
		}
		return position;
	}

	/// <summary>
	/// Sends the setup for the current injector test in a fixed order. Every other channel from
	/// GetInt(4) to GetInt(24) gets the GetInt(1) flag, and the selected channel gets the GetInt(4)
	/// flag last. Then come the RT threshold, the channel byte, the limit frame, the
	/// vacuum-dependent debug flags, the regulators, the kit-dependent gain, the pulse
	/// configuration, the pressure, an optional countdown, the motor speed and the inverter
	/// direction. The byte loop variable would wrap and never exceed a GetInt(24) value of 255, so
	/// that bound must stay below 255.
	/// </summary>
	private void ApplyTestSettings()
	{
		for (byte b = (byte)ResourceAccess.GetInt(4); b <= ResourceAccess.GetInt(24); b = (byte)(b + ResourceAccess.GetInt(4)))
		{
			if (b != this.CurrentInjectorResult.channel)
			{
				PumpCommandSender.SendChannelFrame(b, ResourceAccess.GetInt(1) != 0);
			}
		}
		PumpCommandSender.SendChannelFrame(this.CurrentInjectorResult.channel, ResourceAccess.GetInt(4) != 0);
		this.ApplyRtThreshold();
		PumpCommandSender.SendByte(this.CurrentInjectorResult.channel);
		PumpCommandSender.SendLimitFrame(ResourceAccess.GetInt(1) != 0);
		// The debug flag is the GetInt(1) value when the pump's default_vacuum equals the 4648
		// string, and the GetInt(4) value otherwise.
		if (ParamDataPump.current_PumpData.default_vacuum == StringResources.LookupString(4648))
		{
			PumpCommandSender.SendDebugFlags(ResourceAccess.GetInt(1) != 0);
		}
		else
		{
			PumpCommandSender.SendDebugFlags(ResourceAccess.GetInt(4) != 0);
		}
		PumpCommandSender.SendPumpRegulators();
		// The gain frame gets the GetInt(4) value only for the kit value matching key 4652.
		if (ParamDataInj.current_InjectorData.G3P_Kit == StringResources.LookupString(4652))
		{
			PumpCommandSender.SendGainFrame(ResourceAccess.GetInt(4) != 0);
		}
		else
		{
			PumpCommandSender.SendGainFrame(ResourceAccess.GetInt(1) != 0);
		}
		this.ConfigureInjectorPulse();
		// The pressure cast to ushort is both sent and kept in PumpCommandSender.PumpId, so later
		// pump commands see the same value that was sent here.
		PumpCommandSender.SendScaledReading((ushort)ParamDataInj.current_InjectorTestDataList[this.CurrentTestIndex].SettedPressure);
		PumpCommandSender.PumpId = (ushort)ParamDataInj.current_InjectorTestDataList[this.CurrentTestIndex].SettedPressure;
		if (this.IsRunning)
		{
			this.SetCountdown();
		}
		PumpCommandSender.SendNumericValue(ParamDataInj.current_InjectorTestDataList[this.CurrentTestIndex].MotorSpeed);
		PumpCommandSender.SendInverterSetup(ParamDataPump.current_PumpData.PumpDirection);
	}

	/// <summary>
	/// Sets up a pump test: it optionally sends the three regulator currents from the row at
	/// ResultIndex, turns every channel off with the GetInt(1) flag without exception, chooses
	/// debug flags, and sends the limit frame with the GetInt(4) flag, the opposite of
	/// ApplyTestSettings. ResultIndex must be a valid index into current_PumpTestDataList, as
	/// SelectPumpTest leaves it after a match.
	/// </summary>
	private void ApplyPumpSettings(bool sendCurrents)
	{
		if (sendCurrents)
		{
			float i_RegulatorCurrent = ParamDataPump.current_PumpTestDataList[this.ResultIndex].I_RegulatorCurrent;
			float ii_RegulatorCurrent = ParamDataPump.current_PumpTestDataList[this.ResultIndex].II_RegulatorCurrent;
			float dRV_Current = ParamDataPump.current_PumpTestDataList[this.ResultIndex].DRV_Current;
			PumpCommandSender.SendPumpPressures(i_RegulatorCurrent, ii_RegulatorCurrent, dRV_Current);
		}
		for (byte b = (byte)ResourceAccess.GetInt(4); b <= ResourceAccess.GetInt(24); b = (byte)(b + ResourceAccess.GetInt(4)))
		{
			PumpCommandSender.SendChannelFrame(b, ResourceAccess.GetInt(1) != 0);
		}
		// Without low-pressure control, the flag depends only on whether default_vacuum matches
		// key 4640. With it, GetInt(1) is sent when the test's Vacuum matches 4640 and the default
		// matches 4644, GetInt(4) for any other test when the default matches 4644, and GetInt(1)
		// for every other default.
		if (!Calibration.curr_calibration.low_pressure_ctrl)
		{
			if (ParamDataPump.current_PumpData.default_vacuum == StringResources.LookupString(4640))
			{
				PumpCommandSender.SendDebugFlags(ResourceAccess.GetInt(1) != 0);
			}
			else
			{
				PumpCommandSender.SendDebugFlags(ResourceAccess.GetInt(4) != 0);
			}
		}
		else if (ParamDataPump.current_PumpTestDataList[this.ResultIndex].Vacuum == StringResources.LookupString(4640) && ParamDataPump.current_PumpData.default_vacuum == StringResources.LookupString(4644))
		{
			PumpCommandSender.SendDebugFlags(ResourceAccess.GetInt(1) != 0);
		}
		else if (ParamDataPump.current_PumpData.default_vacuum == StringResources.LookupString(4644))
		{
			PumpCommandSender.SendDebugFlags(ResourceAccess.GetInt(4) != 0);
		}
		else
		{
			PumpCommandSender.SendDebugFlags(ResourceAccess.GetInt(1) != 0);
		}
		PumpCommandSender.SendLimitFrame(ResourceAccess.GetInt(4) != 0);
		// The countdown is restarted only while a run is active, the same as at the end of
		// ApplyTestSettings.
		if (this.IsRunning)
		{
			this.SetCountdown();
		}
	}
}
