internal partial class CivDataGrid
{
    /// <summary>
    /// Rebuilds the Entries table on every call. Four passes each give one shared press value to a
    /// run of step-spaced indices and then set ElapsedTime one index at a time. After that,
    /// injectorMode picks which InjectedQuantity list is written and where the table goes next:
    /// SaveInjectorData, or the corrector and CodeEncoder. Every index, bound, step and value comes
    /// from a ResourceAccess or StringResources lookup by key, so the table's shape is set by those
    /// stored values and not by literals here.
    /// </summary>
    private void InitializeEntries(bool injectorMode)
    {
        // In the default unchecked context, the int-to-byte cast keeps only the low eight bits, so
        // a stored 300 would become 44. In a checked context it would throw OverflowException
        // instead.
        ChannelNumber = (byte)ResourceAccess.GetInt(4);

        // Assigning a new array drops any contents from an earlier call, so any field not written
        // below keeps its default value. Every index used later must be below the length read
        // here, or that assignment throws IndexOutOfRangeException.
        Entries = new Ixrora.civdata[ResourceAccess.GetInt(155)];

        // The ref local aliases the array slot itself, so the two assignments below land in
        // Entries. Copying the element into a plain local would leave the array unchanged.
        ref Ixrora.civdata civdata = ref Entries[ResourceAccess.GetInt(1)];
        // This is float key 11, which each of the four ElapsedTime blocks below also uses at the
        // same position in its sequence, so this entry shares that value with them.
        civdata.ElapsedTime = ResourceAccess.GetFloat(11);
        // This press comes from key 192, which is separate from the four keys the loops use for
        // their runs.
        civdata.press = ResourceAccess.GetInt(192);
        // The start and the step come from the same key, so the first index written is one full
        // step in. The bound and the increment call GetInt again on every pass. For example, with
        // a step of 2 and a bound of 9, indices 2, 4, 6 and 8 receive the value stored under key
        // 164.
        for (int i = ResourceAccess.GetInt(4); i < ResourceAccess.GetInt(76); i += ResourceAccess.GetInt(4))
        {
            // Only press is written in this loop. Indices between the steps are not touched, and
            // ElapsedTime for the run is set index by index below.
            Entries[i].press = ResourceAccess.GetInt(164);
        }

        // The first write uses the loop's start key, so the block opens on the run's first entry.
        // Float keys 100 to 110, then 11, then 111 onward form a sequence that the other three
        // blocks repeat in the same order. Changing one of those stored values therefore changes
        // the matching entry in every block.
        Entries[ResourceAccess.GetInt(4)].ElapsedTime = ResourceAccess.GetFloat(100);
        Entries[ResourceAccess.GetInt(3)].ElapsedTime = ResourceAccess.GetFloat(101);
        Entries[ResourceAccess.GetInt(11)].ElapsedTime = ResourceAccess.GetFloat(102);
        Entries[ResourceAccess.GetInt(12)].ElapsedTime = ResourceAccess.GetFloat(103);
        Entries[ResourceAccess.GetInt(10)].ElapsedTime = ResourceAccess.GetFloat(104);
        Entries[ResourceAccess.GetInt(24)].ElapsedTime = ResourceAccess.GetFloat(105);
        Entries[ResourceAccess.GetInt(42)].ElapsedTime = ResourceAccess.GetFloat(106);
        Entries[ResourceAccess.GetInt(6)].ElapsedTime = ResourceAccess.GetFloat(107);
        Entries[ResourceAccess.GetInt(43)].ElapsedTime = ResourceAccess.GetFloat(108);
        Entries[ResourceAccess.GetInt(46)].ElapsedTime = ResourceAccess.GetFloat(109);
        Entries[ResourceAccess.GetInt(47)].ElapsedTime = ResourceAccess.GetFloat(110);
        // Key 11 takes its fixed place in the shared sequence here, between 110 and 111, as it
        // does in each later block.
        Entries[ResourceAccess.GetInt(44)].ElapsedTime = ResourceAccess.GetFloat(11);
        Entries[ResourceAccess.GetInt(48)].ElapsedTime = ResourceAccess.GetFloat(111);
        Entries[ResourceAccess.GetInt(49)].ElapsedTime = ResourceAccess.GetFloat(112);
        Entries[ResourceAccess.GetInt(50)].ElapsedTime = ResourceAccess.GetFloat(113);
        Entries[ResourceAccess.GetInt(29)].ElapsedTime = ResourceAccess.GetFloat(114);
        Entries[ResourceAccess.GetInt(51)].ElapsedTime = ResourceAccess.GetFloat(115);
        Entries[ResourceAccess.GetInt(52)].ElapsedTime = ResourceAccess.GetFloat(116);
        Entries[ResourceAccess.GetInt(53)].ElapsedTime = ResourceAccess.GetFloat(117);
        Entries[ResourceAccess.GetInt(55)].ElapsedTime = ResourceAccess.GetFloat(118);
        Entries[ResourceAccess.GetInt(57)].ElapsedTime = ResourceAccess.GetFloat(119);
        Entries[ResourceAccess.GetInt(59)].ElapsedTime = ResourceAccess.GetFloat(120);
        Entries[ResourceAccess.GetInt(61)].ElapsedTime = ResourceAccess.GetFloat(121);
        Entries[ResourceAccess.GetInt(63)].ElapsedTime = ResourceAccess.GetFloat(122);
        Entries[ResourceAccess.GetInt(65)].ElapsedTime = ResourceAccess.GetFloat(123);
        Entries[ResourceAccess.GetInt(67)].ElapsedTime = ResourceAccess.GetFloat(124);
        Entries[ResourceAccess.GetInt(69)].ElapsedTime = ResourceAccess.GetFloat(125);
        Entries[ResourceAccess.GetInt(70)].ElapsedTime = ResourceAccess.GetFloat(126);
        Entries[ResourceAccess.GetInt(72)].ElapsedTime = ResourceAccess.GetFloat(127);
        Entries[ResourceAccess.GetInt(33)].ElapsedTime = ResourceAccess.GetFloat(128);
        // Keys 128 and 129, which end this block, are used by no other ElapsedTime write.
        Entries[ResourceAccess.GetInt(64)].ElapsedTime = ResourceAccess.GetFloat(129);

        // This start key is the previous loop's exclusive bound. As long as GetInt returns the
        // same value for a key, the second run begins right where the first stops, with no overlap
        // and no gap.
        for (int i = ResourceAccess.GetInt(76); i < ResourceAccess.GetInt(89); i += ResourceAccess.GetInt(4))
        {
            // The second run's press value comes from key 165.
            Entries[i].press = ResourceAccess.GetInt(165);
        }
        // Keys 130, 131 and 132 open this block. The third and fourth blocks reuse the same three,
        // in the same order, near their starts.
        Entries[ResourceAccess.GetInt(76)].ElapsedTime = ResourceAccess.GetFloat(130);
        Entries[ResourceAccess.GetInt(78)].ElapsedTime = ResourceAccess.GetFloat(131);
        Entries[ResourceAccess.GetInt(79)].ElapsedTime = ResourceAccess.GetFloat(132);
        // The shared sequence resumes here at key 100, now with extra keys slotted between its
        // members.
        Entries[ResourceAccess.GetInt(71)].ElapsedTime = ResourceAccess.GetFloat(100);
        Entries[ResourceAccess.GetInt(81)].ElapsedTime = ResourceAccess.GetFloat(101);
        Entries[ResourceAccess.GetInt(83)].ElapsedTime = ResourceAccess.GetFloat(102);
        Entries[ResourceAccess.GetInt(85)].ElapsedTime = ResourceAccess.GetFloat(103);
        Entries[ResourceAccess.GetInt(86)].ElapsedTime = ResourceAccess.GetFloat(104);
        Entries[ResourceAccess.GetInt(87)].ElapsedTime = ResourceAccess.GetFloat(105);
        Entries[ResourceAccess.GetInt(88)].ElapsedTime = ResourceAccess.GetFloat(106);
        Entries[ResourceAccess.GetInt(90)].ElapsedTime = ResourceAccess.GetFloat(107);
        Entries[ResourceAccess.GetInt(92)].ElapsedTime = ResourceAccess.GetFloat(108);
        // Key 133 sits between 108 and 109 here, and it takes the same place in the third and
        // fourth blocks. Keys 134 to 138 also recur at matching positions further on.
        Entries[ResourceAccess.GetInt(84)].ElapsedTime = ResourceAccess.GetFloat(133);
        Entries[ResourceAccess.GetInt(93)].ElapsedTime = ResourceAccess.GetFloat(109);
        Entries[ResourceAccess.GetInt(94)].ElapsedTime = ResourceAccess.GetFloat(134);
        Entries[ResourceAccess.GetInt(96)].ElapsedTime = ResourceAccess.GetFloat(110);
        Entries[ResourceAccess.GetInt(97)].ElapsedTime = ResourceAccess.GetFloat(135);
        // Key 11 again, at the same point in the shared sequence as in the first block.
        Entries[ResourceAccess.GetInt(98)].ElapsedTime = ResourceAccess.GetFloat(11);
        Entries[ResourceAccess.GetInt(100)].ElapsedTime = ResourceAccess.GetFloat(136);
        Entries[ResourceAccess.GetInt(102)].ElapsedTime = ResourceAccess.GetFloat(111);
        Entries[ResourceAccess.GetInt(104)].ElapsedTime = ResourceAccess.GetFloat(137);
        Entries[ResourceAccess.GetInt(54)].ElapsedTime = ResourceAccess.GetFloat(112);
        Entries[ResourceAccess.GetInt(80)].ElapsedTime = ResourceAccess.GetFloat(138);
        Entries[ResourceAccess.GetInt(101)].ElapsedTime = ResourceAccess.GetFloat(113);
        // Keys 139, 140 and 141, used here and in the next two odd slots, appear only in this
        // block.
        Entries[ResourceAccess.GetInt(73)].ElapsedTime = ResourceAccess.GetFloat(139);
        Entries[ResourceAccess.GetInt(108)].ElapsedTime = ResourceAccess.GetFloat(114);
        Entries[ResourceAccess.GetInt(110)].ElapsedTime = ResourceAccess.GetFloat(140);
        Entries[ResourceAccess.GetInt(74)].ElapsedTime = ResourceAccess.GetFloat(115);
        Entries[ResourceAccess.GetInt(56)].ElapsedTime = ResourceAccess.GetFloat(141);
        // The block ends on key 116, the same final key as the third and fourth blocks.
        Entries[ResourceAccess.GetInt(114)].ElapsedTime = ResourceAccess.GetFloat(116);

        // This start key is the second loop's bound, and this loop's bound is the fourth loop's
        // start, which continues the chain of adjoining runs.
        for (int i = ResourceAccess.GetInt(89); i < ResourceAccess.GetInt(120); i += ResourceAccess.GetInt(4))
        {
            // The third run's press value comes from key 162.
            Entries[i].press = ResourceAccess.GetInt(162);
        }
        // This block opens with keys 142 to 145 and then the 130 to 132 group. The fourth block
        // begins by reusing 143 and 145.
        Entries[ResourceAccess.GetInt(89)].ElapsedTime = ResourceAccess.GetFloat(142);
        Entries[ResourceAccess.GetInt(116)].ElapsedTime = ResourceAccess.GetFloat(143);
        Entries[ResourceAccess.GetInt(118)].ElapsedTime = ResourceAccess.GetFloat(144);
        Entries[ResourceAccess.GetInt(115)].ElapsedTime = ResourceAccess.GetFloat(145);
        Entries[ResourceAccess.GetInt(99)].ElapsedTime = ResourceAccess.GetFloat(130);
        Entries[ResourceAccess.GetInt(122)].ElapsedTime = ResourceAccess.GetFloat(131);
        Entries[ResourceAccess.GetInt(124)].ElapsedTime = ResourceAccess.GetFloat(132);
        // The shared sequence starts again here at key 100 and runs to 116, with 133 to 138
        // interleaved at the same places as in the second block.
        Entries[ResourceAccess.GetInt(126)].ElapsedTime = ResourceAccess.GetFloat(100);
        Entries[ResourceAccess.GetInt(128)].ElapsedTime = ResourceAccess.GetFloat(101);
        Entries[ResourceAccess.GetInt(129)].ElapsedTime = ResourceAccess.GetFloat(102);
        Entries[ResourceAccess.GetInt(107)].ElapsedTime = ResourceAccess.GetFloat(103);
        Entries[ResourceAccess.GetInt(131)].ElapsedTime = ResourceAccess.GetFloat(104);
        Entries[ResourceAccess.GetInt(66)].ElapsedTime = ResourceAccess.GetFloat(105);
        Entries[ResourceAccess.GetInt(132)].ElapsedTime = ResourceAccess.GetFloat(106);
        Entries[ResourceAccess.GetInt(134)].ElapsedTime = ResourceAccess.GetFloat(107);
        Entries[ResourceAccess.GetInt(135)].ElapsedTime = ResourceAccess.GetFloat(108);
        Entries[ResourceAccess.GetInt(105)].ElapsedTime = ResourceAccess.GetFloat(133);
        Entries[ResourceAccess.GetInt(137)].ElapsedTime = ResourceAccess.GetFloat(109);
        Entries[ResourceAccess.GetInt(138)].ElapsedTime = ResourceAccess.GetFloat(134);
        Entries[ResourceAccess.GetInt(139)].ElapsedTime = ResourceAccess.GetFloat(110);
        Entries[ResourceAccess.GetInt(141)].ElapsedTime = ResourceAccess.GetFloat(135);
        // Key 11 keeps its usual position in the shared sequence.
        Entries[ResourceAccess.GetInt(142)].ElapsedTime = ResourceAccess.GetFloat(11);
        Entries[ResourceAccess.GetInt(144)].ElapsedTime = ResourceAccess.GetFloat(136);
        Entries[ResourceAccess.GetInt(58)].ElapsedTime = ResourceAccess.GetFloat(111);
        Entries[ResourceAccess.GetInt(146)].ElapsedTime = ResourceAccess.GetFloat(137);
        Entries[ResourceAccess.GetInt(95)].ElapsedTime = ResourceAccess.GetFloat(112);
        Entries[ResourceAccess.GetInt(106)].ElapsedTime = ResourceAccess.GetFloat(138);
        Entries[ResourceAccess.GetInt(109)].ElapsedTime = ResourceAccess.GetFloat(113);
        Entries[ResourceAccess.GetInt(147)].ElapsedTime = ResourceAccess.GetFloat(114);
        Entries[ResourceAccess.GetInt(75)].ElapsedTime = ResourceAccess.GetFloat(115);
        Entries[ResourceAccess.GetInt(91)].ElapsedTime = ResourceAccess.GetFloat(116);

        // This is the last run. Its bound comes from key 28, and this block's ElapsedTime list is
        // the only one that uses key 146.
        for (int i = ResourceAccess.GetInt(120); i < ResourceAccess.GetInt(28); i += ResourceAccess.GetInt(4))
        {
            // The fourth run's press value comes from key 163.
            Entries[i].press = ResourceAccess.GetInt(163);
        }
        // Instead of an opening group of its own, this block begins with keys 143 and 145 from the
        // third block and then the 130 to 132 group.
        Entries[ResourceAccess.GetInt(120)].ElapsedTime = ResourceAccess.GetFloat(143);
        Entries[ResourceAccess.GetInt(125)].ElapsedTime = ResourceAccess.GetFloat(145);
        Entries[ResourceAccess.GetInt(148)].ElapsedTime = ResourceAccess.GetFloat(130);
        // Key 146 is written only at this position.
        Entries[ResourceAccess.GetInt(150)].ElapsedTime = ResourceAccess.GetFloat(146);
        Entries[ResourceAccess.GetInt(123)].ElapsedTime = ResourceAccess.GetFloat(131);
        Entries[ResourceAccess.GetInt(82)].ElapsedTime = ResourceAccess.GetFloat(132);
        // The shared sequence from key 100 begins once more and ends at 116, as in the second and
        // third blocks.
        Entries[ResourceAccess.GetInt(136)].ElapsedTime = ResourceAccess.GetFloat(100);
        Entries[ResourceAccess.GetInt(7)].ElapsedTime = ResourceAccess.GetFloat(101);
        Entries[ResourceAccess.GetInt(117)].ElapsedTime = ResourceAccess.GetFloat(102);
        Entries[ResourceAccess.GetInt(140)].ElapsedTime = ResourceAccess.GetFloat(103);
        Entries[ResourceAccess.GetInt(60)].ElapsedTime = ResourceAccess.GetFloat(104);
        Entries[ResourceAccess.GetInt(130)].ElapsedTime = ResourceAccess.GetFloat(105);
        Entries[ResourceAccess.GetInt(103)].ElapsedTime = ResourceAccess.GetFloat(106);
        Entries[ResourceAccess.GetInt(143)].ElapsedTime = ResourceAccess.GetFloat(107);
        Entries[ResourceAccess.GetInt(152)].ElapsedTime = ResourceAccess.GetFloat(108);
        Entries[ResourceAccess.GetInt(151)].ElapsedTime = ResourceAccess.GetFloat(133);
        Entries[ResourceAccess.GetInt(133)].ElapsedTime = ResourceAccess.GetFloat(109);
        Entries[ResourceAccess.GetInt(112)].ElapsedTime = ResourceAccess.GetFloat(134);
        Entries[ResourceAccess.GetInt(62)].ElapsedTime = ResourceAccess.GetFloat(110);
        Entries[ResourceAccess.GetInt(121)].ElapsedTime = ResourceAccess.GetFloat(135);
        // Key 11 again, in its fixed place in the sequence.
        Entries[ResourceAccess.GetInt(68)].ElapsedTime = ResourceAccess.GetFloat(11);
        Entries[ResourceAccess.GetInt(113)].ElapsedTime = ResourceAccess.GetFloat(136);
        Entries[ResourceAccess.GetInt(119)].ElapsedTime = ResourceAccess.GetFloat(111);
        Entries[ResourceAccess.GetInt(77)].ElapsedTime = ResourceAccess.GetFloat(137);
        Entries[ResourceAccess.GetInt(127)].ElapsedTime = ResourceAccess.GetFloat(112);
        Entries[ResourceAccess.GetInt(145)].ElapsedTime = ResourceAccess.GetFloat(138);
        Entries[ResourceAccess.GetInt(149)].ElapsedTime = ResourceAccess.GetFloat(113);
        Entries[ResourceAccess.GetInt(111)].ElapsedTime = ResourceAccess.GetFloat(114);
        Entries[ResourceAccess.GetInt(153)].ElapsedTime = ResourceAccess.GetFloat(115);
        // This is the last ElapsedTime write. From here on, press and ElapsedTime are the same in
        // both modes, and only InjectedQuantity and the final call depend on the flag.
        Entries[ResourceAccess.GetInt(154)].ElapsedTime = ResourceAccess.GetFloat(116);

        // The flag selects two things only: which InjectedQuantity list is written and which call
        // consumes the table. The true branch writes a shorter list and calls SaveInjectorData.
        // The false branch writes a longer list and sends a copy through the corrector. Neither
        // branch makes both calls.
        if (injectorMode)
        {
            //Calculate InjectedQuantity

            Entries[ResourceAccess.GetInt(1)].InjectedQuantity = ResourceAccess.GetFloat(25);
            // The index keys follow the ElapsedTime order of the first and second blocks and end
            // with the first two entries of the third. Entries further along keep their default
            // InjectedQuantity in this mode.
            Entries[ResourceAccess.GetInt(4)].InjectedQuantity = ResourceAccess.GetFloat(88);
            // Key 22 is used three times in this branch: here and for the entries keyed 42 and 33.
            Entries[ResourceAccess.GetInt(3)].InjectedQuantity = ResourceAccess.GetFloat(22);
            Entries[ResourceAccess.GetInt(11)].InjectedQuantity = ResourceAccess.GetFloat(147);
            Entries[ResourceAccess.GetInt(12)].InjectedQuantity = ResourceAccess.GetFloat(148);
            // Key 149 is used here and again for the entry keyed 52, so those two share one
            // quantity.
            Entries[ResourceAccess.GetInt(10)].InjectedQuantity = ResourceAccess.GetFloat(149);
            Entries[ResourceAccess.GetInt(24)].InjectedQuantity = ResourceAccess.GetFloat(150);
            Entries[ResourceAccess.GetInt(42)].InjectedQuantity = ResourceAccess.GetFloat(22);
            Entries[ResourceAccess.GetInt(6)].InjectedQuantity = ResourceAccess.GetFloat(151);
            Entries[ResourceAccess.GetInt(43)].InjectedQuantity = ResourceAccess.GetFloat(152);
            // Key 91 is also given to the entry keyed 102.
            Entries[ResourceAccess.GetInt(46)].InjectedQuantity = ResourceAccess.GetFloat(91);
            Entries[ResourceAccess.GetInt(47)].InjectedQuantity = ResourceAccess.GetFloat(153);
            Entries[ResourceAccess.GetInt(44)].InjectedQuantity = ResourceAccess.GetFloat(154);
            Entries[ResourceAccess.GetInt(48)].InjectedQuantity = ResourceAccess.GetFloat(155);
            Entries[ResourceAccess.GetInt(49)].InjectedQuantity = ResourceAccess.GetFloat(156);
            Entries[ResourceAccess.GetInt(50)].InjectedQuantity = ResourceAccess.GetFloat(157);
            Entries[ResourceAccess.GetInt(29)].InjectedQuantity = ResourceAccess.GetFloat(158);
            Entries[ResourceAccess.GetInt(51)].InjectedQuantity = ResourceAccess.GetFloat(159);
            Entries[ResourceAccess.GetInt(52)].InjectedQuantity = ResourceAccess.GetFloat(149);
            Entries[ResourceAccess.GetInt(53)].InjectedQuantity = ResourceAccess.GetFloat(160);
            Entries[ResourceAccess.GetInt(55)].InjectedQuantity = ResourceAccess.GetFloat(161);
            Entries[ResourceAccess.GetInt(57)].InjectedQuantity = ResourceAccess.GetFloat(162);
            Entries[ResourceAccess.GetInt(59)].InjectedQuantity = ResourceAccess.GetFloat(163);
            Entries[ResourceAccess.GetInt(61)].InjectedQuantity = ResourceAccess.GetFloat(164);
            Entries[ResourceAccess.GetInt(63)].InjectedQuantity = ResourceAccess.GetFloat(165);
            Entries[ResourceAccess.GetInt(65)].InjectedQuantity = ResourceAccess.GetFloat(166);
            Entries[ResourceAccess.GetInt(67)].InjectedQuantity = ResourceAccess.GetFloat(167);
            Entries[ResourceAccess.GetInt(69)].InjectedQuantity = ResourceAccess.GetFloat(12);
            Entries[ResourceAccess.GetInt(70)].InjectedQuantity = ResourceAccess.GetFloat(168);
            // Key 169 is also given to the entry keyed 96.
            Entries[ResourceAccess.GetInt(72)].InjectedQuantity = ResourceAccess.GetFloat(169);
            Entries[ResourceAccess.GetInt(33)].InjectedQuantity = ResourceAccess.GetFloat(22);
            Entries[ResourceAccess.GetInt(64)].InjectedQuantity = ResourceAccess.GetFloat(96);
            // From here the index order matches the second ElapsedTime block.
            Entries[ResourceAccess.GetInt(76)].InjectedQuantity = ResourceAccess.GetFloat(170);
            Entries[ResourceAccess.GetInt(78)].InjectedQuantity = ResourceAccess.GetFloat(53);
            Entries[ResourceAccess.GetInt(79)].InjectedQuantity = ResourceAccess.GetFloat(171);
            Entries[ResourceAccess.GetInt(71)].InjectedQuantity = ResourceAccess.GetFloat(172);
            Entries[ResourceAccess.GetInt(81)].InjectedQuantity = ResourceAccess.GetFloat(173);
            Entries[ResourceAccess.GetInt(83)].InjectedQuantity = ResourceAccess.GetFloat(174);
            Entries[ResourceAccess.GetInt(85)].InjectedQuantity = ResourceAccess.GetFloat(175);
            Entries[ResourceAccess.GetInt(86)].InjectedQuantity = ResourceAccess.GetFloat(176);
            Entries[ResourceAccess.GetInt(87)].InjectedQuantity = ResourceAccess.GetFloat(177);
            Entries[ResourceAccess.GetInt(88)].InjectedQuantity = ResourceAccess.GetFloat(178);
            Entries[ResourceAccess.GetInt(90)].InjectedQuantity = ResourceAccess.GetFloat(179);
            Entries[ResourceAccess.GetInt(92)].InjectedQuantity = ResourceAccess.GetFloat(180);
            Entries[ResourceAccess.GetInt(84)].InjectedQuantity = ResourceAccess.GetFloat(181);
            // Key 9 appears once in this branch and many times in the other.
            Entries[ResourceAccess.GetInt(93)].InjectedQuantity = ResourceAccess.GetFloat(9);
            Entries[ResourceAccess.GetInt(94)].InjectedQuantity = ResourceAccess.GetFloat(182);
            Entries[ResourceAccess.GetInt(96)].InjectedQuantity = ResourceAccess.GetFloat(169);
            Entries[ResourceAccess.GetInt(97)].InjectedQuantity = ResourceAccess.GetFloat(8);
            Entries[ResourceAccess.GetInt(98)].InjectedQuantity = ResourceAccess.GetFloat(183);
            Entries[ResourceAccess.GetInt(100)].InjectedQuantity = ResourceAccess.GetFloat(184);
            Entries[ResourceAccess.GetInt(102)].InjectedQuantity = ResourceAccess.GetFloat(91);
            Entries[ResourceAccess.GetInt(104)].InjectedQuantity = ResourceAccess.GetFloat(185);
            Entries[ResourceAccess.GetInt(54)].InjectedQuantity = ResourceAccess.GetFloat(186);
            Entries[ResourceAccess.GetInt(80)].InjectedQuantity = ResourceAccess.GetFloat(187);
            Entries[ResourceAccess.GetInt(101)].InjectedQuantity = ResourceAccess.GetFloat(188);
            Entries[ResourceAccess.GetInt(73)].InjectedQuantity = ResourceAccess.GetFloat(189);
            Entries[ResourceAccess.GetInt(108)].InjectedQuantity = ResourceAccess.GetFloat(190);
            Entries[ResourceAccess.GetInt(110)].InjectedQuantity = ResourceAccess.GetFloat(191);
            Entries[ResourceAccess.GetInt(74)].InjectedQuantity = ResourceAccess.GetFloat(192);
            Entries[ResourceAccess.GetInt(56)].InjectedQuantity = ResourceAccess.GetFloat(193);
            Entries[ResourceAccess.GetInt(114)].InjectedQuantity = ResourceAccess.GetFloat(194);
            // The last two writes reach into the third run: its start entry and the one keyed 116.
            Entries[ResourceAccess.GetInt(89)].InjectedQuantity = ResourceAccess.GetFloat(195);
            Entries[ResourceAccess.GetInt(116)].InjectedQuantity = ResourceAccess.GetFloat(196);
            // This call comes only after every InjectedQuantity above is set, so the save sees the
            // finished table. This branch does not use the corrector or CodeEncoder.
            SaveInjectorData();

        }
        else
        {
            //Calculate InjectedQuantity
            Entries[ResourceAccess.GetInt(1)].InjectedQuantity = ResourceAccess.GetFloat(156);
            // Like the injector list, this one starts at the ref entry and follows the ElapsedTime
            // index order, but it continues on into the fourth block. Most float keys here count
            // upward from 197, and the key given to the ref entry, 156, is also used in the
            // injector branch.
            Entries[ResourceAccess.GetInt(4)].InjectedQuantity = ResourceAccess.GetFloat(197);
            Entries[ResourceAccess.GetInt(3)].InjectedQuantity = ResourceAccess.GetFloat(198);
            Entries[ResourceAccess.GetInt(11)].InjectedQuantity = ResourceAccess.GetFloat(199);
            Entries[ResourceAccess.GetInt(12)].InjectedQuantity = ResourceAccess.GetFloat(200);
            Entries[ResourceAccess.GetInt(10)].InjectedQuantity = ResourceAccess.GetFloat(201);
            Entries[ResourceAccess.GetInt(24)].InjectedQuantity = ResourceAccess.GetFloat(202);
            Entries[ResourceAccess.GetInt(42)].InjectedQuantity = ResourceAccess.GetFloat(203);
            Entries[ResourceAccess.GetInt(6)].InjectedQuantity = ResourceAccess.GetFloat(204);
            Entries[ResourceAccess.GetInt(43)].InjectedQuantity = ResourceAccess.GetFloat(205);
            Entries[ResourceAccess.GetInt(46)].InjectedQuantity = ResourceAccess.GetFloat(206);
            Entries[ResourceAccess.GetInt(47)].InjectedQuantity = ResourceAccess.GetFloat(207);
            Entries[ResourceAccess.GetInt(44)].InjectedQuantity = ResourceAccess.GetFloat(208);
            Entries[ResourceAccess.GetInt(48)].InjectedQuantity = ResourceAccess.GetFloat(209);
            Entries[ResourceAccess.GetInt(49)].InjectedQuantity = ResourceAccess.GetFloat(210);
            Entries[ResourceAccess.GetInt(50)].InjectedQuantity = ResourceAccess.GetFloat(211);
            Entries[ResourceAccess.GetInt(29)].InjectedQuantity = ResourceAccess.GetFloat(212);
            Entries[ResourceAccess.GetInt(51)].InjectedQuantity = ResourceAccess.GetFloat(213);
            Entries[ResourceAccess.GetInt(52)].InjectedQuantity = ResourceAccess.GetFloat(214);
            Entries[ResourceAccess.GetInt(53)].InjectedQuantity = ResourceAccess.GetFloat(215);
            Entries[ResourceAccess.GetInt(55)].InjectedQuantity = ResourceAccess.GetFloat(216);
            Entries[ResourceAccess.GetInt(57)].InjectedQuantity = ResourceAccess.GetFloat(217);
            Entries[ResourceAccess.GetInt(59)].InjectedQuantity = ResourceAccess.GetFloat(218);
            Entries[ResourceAccess.GetInt(61)].InjectedQuantity = ResourceAccess.GetFloat(219);
            Entries[ResourceAccess.GetInt(63)].InjectedQuantity = ResourceAccess.GetFloat(220);
            Entries[ResourceAccess.GetInt(65)].InjectedQuantity = ResourceAccess.GetFloat(221);
            Entries[ResourceAccess.GetInt(67)].InjectedQuantity = ResourceAccess.GetFloat(222);
            Entries[ResourceAccess.GetInt(69)].InjectedQuantity = ResourceAccess.GetFloat(223);
            Entries[ResourceAccess.GetInt(70)].InjectedQuantity = ResourceAccess.GetFloat(224);
            Entries[ResourceAccess.GetInt(72)].InjectedQuantity = ResourceAccess.GetFloat(225);
            Entries[ResourceAccess.GetInt(33)].InjectedQuantity = ResourceAccess.GetFloat(226);
            Entries[ResourceAccess.GetInt(64)].InjectedQuantity = ResourceAccess.GetFloat(227);
            // Key 9 is given to many entries in this branch, mostly those at the start or end of a
            // run: here, at the end of the second block, and at the start and end of the third.
            Entries[ResourceAccess.GetInt(76)].InjectedQuantity = ResourceAccess.GetFloat(9);
            Entries[ResourceAccess.GetInt(78)].InjectedQuantity = ResourceAccess.GetFloat(228);
            Entries[ResourceAccess.GetInt(79)].InjectedQuantity = ResourceAccess.GetFloat(229);
            Entries[ResourceAccess.GetInt(71)].InjectedQuantity = ResourceAccess.GetFloat(230);
            Entries[ResourceAccess.GetInt(81)].InjectedQuantity = ResourceAccess.GetFloat(231);
            Entries[ResourceAccess.GetInt(83)].InjectedQuantity = ResourceAccess.GetFloat(232);
            Entries[ResourceAccess.GetInt(85)].InjectedQuantity = ResourceAccess.GetFloat(233);
            Entries[ResourceAccess.GetInt(86)].InjectedQuantity = ResourceAccess.GetFloat(234);
            Entries[ResourceAccess.GetInt(87)].InjectedQuantity = ResourceAccess.GetFloat(235);
            Entries[ResourceAccess.GetInt(88)].InjectedQuantity = ResourceAccess.GetFloat(236);
            Entries[ResourceAccess.GetInt(90)].InjectedQuantity = ResourceAccess.GetFloat(237);
            Entries[ResourceAccess.GetInt(92)].InjectedQuantity = ResourceAccess.GetFloat(238);
            Entries[ResourceAccess.GetInt(84)].InjectedQuantity = ResourceAccess.GetFloat(239);
            Entries[ResourceAccess.GetInt(93)].InjectedQuantity = ResourceAccess.GetFloat(240);
            Entries[ResourceAccess.GetInt(94)].InjectedQuantity = ResourceAccess.GetFloat(241);
            Entries[ResourceAccess.GetInt(96)].InjectedQuantity = ResourceAccess.GetFloat(242);
            Entries[ResourceAccess.GetInt(97)].InjectedQuantity = ResourceAccess.GetFloat(243);
            Entries[ResourceAccess.GetInt(98)].InjectedQuantity = ResourceAccess.GetFloat(244);
            Entries[ResourceAccess.GetInt(100)].InjectedQuantity = ResourceAccess.GetFloat(245);
            Entries[ResourceAccess.GetInt(102)].InjectedQuantity = ResourceAccess.GetFloat(246);
            Entries[ResourceAccess.GetInt(104)].InjectedQuantity = ResourceAccess.GetFloat(247);
            Entries[ResourceAccess.GetInt(54)].InjectedQuantity = ResourceAccess.GetFloat(248);
            Entries[ResourceAccess.GetInt(80)].InjectedQuantity = ResourceAccess.GetFloat(249);
            Entries[ResourceAccess.GetInt(101)].InjectedQuantity = ResourceAccess.GetFloat(250);
            Entries[ResourceAccess.GetInt(73)].InjectedQuantity = ResourceAccess.GetFloat(251);
            Entries[ResourceAccess.GetInt(108)].InjectedQuantity = ResourceAccess.GetFloat(252);
            Entries[ResourceAccess.GetInt(110)].InjectedQuantity = ResourceAccess.GetFloat(253);
            Entries[ResourceAccess.GetInt(74)].InjectedQuantity = ResourceAccess.GetFloat(254);
            Entries[ResourceAccess.GetInt(56)].InjectedQuantity = ResourceAccess.GetFloat(255);
            // Key 9 is used for the second block's last entry and again for this write and the
            // next four, which cover the first entries of the third block.
            Entries[ResourceAccess.GetInt(114)].InjectedQuantity = ResourceAccess.GetFloat(9);
            Entries[ResourceAccess.GetInt(89)].InjectedQuantity = ResourceAccess.GetFloat(9);
            Entries[ResourceAccess.GetInt(116)].InjectedQuantity = ResourceAccess.GetFloat(9);

            Entries[ResourceAccess.GetInt(118)].InjectedQuantity = ResourceAccess.GetFloat(9);
            Entries[ResourceAccess.GetInt(115)].InjectedQuantity = ResourceAccess.GetFloat(9);
            // Distinct keys resume at 256 and continue through the rest of the third block.
            Entries[ResourceAccess.GetInt(99)].InjectedQuantity = ResourceAccess.GetFloat(256);
            Entries[ResourceAccess.GetInt(122)].InjectedQuantity = ResourceAccess.GetFloat(257);
            Entries[ResourceAccess.GetInt(124)].InjectedQuantity = ResourceAccess.GetFloat(258);
            Entries[ResourceAccess.GetInt(126)].InjectedQuantity = ResourceAccess.GetFloat(259);
            Entries[ResourceAccess.GetInt(128)].InjectedQuantity = ResourceAccess.GetFloat(260);
            Entries[ResourceAccess.GetInt(129)].InjectedQuantity = ResourceAccess.GetFloat(261);
            Entries[ResourceAccess.GetInt(107)].InjectedQuantity = ResourceAccess.GetFloat(262);
            Entries[ResourceAccess.GetInt(131)].InjectedQuantity = ResourceAccess.GetFloat(263);
            Entries[ResourceAccess.GetInt(66)].InjectedQuantity = ResourceAccess.GetFloat(264);
            Entries[ResourceAccess.GetInt(132)].InjectedQuantity = ResourceAccess.GetFloat(265);
            Entries[ResourceAccess.GetInt(134)].InjectedQuantity = ResourceAccess.GetFloat(266);
            Entries[ResourceAccess.GetInt(135)].InjectedQuantity = ResourceAccess.GetFloat(267);
            Entries[ResourceAccess.GetInt(105)].InjectedQuantity = ResourceAccess.GetFloat(268);
            Entries[ResourceAccess.GetInt(137)].InjectedQuantity = ResourceAccess.GetFloat(269);
            Entries[ResourceAccess.GetInt(138)].InjectedQuantity = ResourceAccess.GetFloat(270);
            Entries[ResourceAccess.GetInt(139)].InjectedQuantity = ResourceAccess.GetFloat(271);
            Entries[ResourceAccess.GetInt(141)].InjectedQuantity = ResourceAccess.GetFloat(272);
            // Key 273 is used again later, for the entry keyed 62 in the fourth block.
            Entries[ResourceAccess.GetInt(142)].InjectedQuantity = ResourceAccess.GetFloat(273);
            Entries[ResourceAccess.GetInt(144)].InjectedQuantity = ResourceAccess.GetFloat(274);
            Entries[ResourceAccess.GetInt(58)].InjectedQuantity = ResourceAccess.GetFloat(275);
            Entries[ResourceAccess.GetInt(146)].InjectedQuantity = ResourceAccess.GetFloat(276);
            Entries[ResourceAccess.GetInt(95)].InjectedQuantity = ResourceAccess.GetFloat(277);
            Entries[ResourceAccess.GetInt(106)].InjectedQuantity = ResourceAccess.GetFloat(278);
            Entries[ResourceAccess.GetInt(109)].InjectedQuantity = ResourceAccess.GetFloat(279);
            Entries[ResourceAccess.GetInt(147)].InjectedQuantity = ResourceAccess.GetFloat(280);
            Entries[ResourceAccess.GetInt(75)].InjectedQuantity = ResourceAccess.GetFloat(281);
            // Key 9 is used again for the third block's last entry and the fourth block's first
            // three.
            Entries[ResourceAccess.GetInt(91)].InjectedQuantity = ResourceAccess.GetFloat(9);
            Entries[ResourceAccess.GetInt(120)].InjectedQuantity = ResourceAccess.GetFloat(9);
            Entries[ResourceAccess.GetInt(125)].InjectedQuantity = ResourceAccess.GetFloat(9);
            Entries[ResourceAccess.GetInt(148)].InjectedQuantity = ResourceAccess.GetFloat(9);

            // Keys resume at 282 for the rest of the fourth block.
            Entries[ResourceAccess.GetInt(150)].InjectedQuantity = ResourceAccess.GetFloat(282);
            // Key 231 repeats the value already given to the entry keyed 81.
            Entries[ResourceAccess.GetInt(123)].InjectedQuantity = ResourceAccess.GetFloat(231);
            Entries[ResourceAccess.GetInt(82)].InjectedQuantity = ResourceAccess.GetFloat(283);
            Entries[ResourceAccess.GetInt(136)].InjectedQuantity = ResourceAccess.GetFloat(284);
            Entries[ResourceAccess.GetInt(7)].InjectedQuantity = ResourceAccess.GetFloat(285);
            Entries[ResourceAccess.GetInt(117)].InjectedQuantity = ResourceAccess.GetFloat(286);
            Entries[ResourceAccess.GetInt(140)].InjectedQuantity = ResourceAccess.GetFloat(287);
            Entries[ResourceAccess.GetInt(60)].InjectedQuantity = ResourceAccess.GetFloat(288);
            Entries[ResourceAccess.GetInt(130)].InjectedQuantity = ResourceAccess.GetFloat(289);
            Entries[ResourceAccess.GetInt(103)].InjectedQuantity = ResourceAccess.GetFloat(290);
            Entries[ResourceAccess.GetInt(143)].InjectedQuantity = ResourceAccess.GetFloat(291);
            Entries[ResourceAccess.GetInt(152)].InjectedQuantity = ResourceAccess.GetFloat(292);
            Entries[ResourceAccess.GetInt(151)].InjectedQuantity = ResourceAccess.GetFloat(293);
            Entries[ResourceAccess.GetInt(133)].InjectedQuantity = ResourceAccess.GetFloat(294);
            Entries[ResourceAccess.GetInt(112)].InjectedQuantity = ResourceAccess.GetFloat(295);
            // Key 273 repeats the value given to the entry keyed 142.
            Entries[ResourceAccess.GetInt(62)].InjectedQuantity = ResourceAccess.GetFloat(273);
            Entries[ResourceAccess.GetInt(121)].InjectedQuantity = ResourceAccess.GetFloat(296);
            Entries[ResourceAccess.GetInt(68)].InjectedQuantity = ResourceAccess.GetFloat(297);
            Entries[ResourceAccess.GetInt(113)].InjectedQuantity = ResourceAccess.GetFloat(298);
            Entries[ResourceAccess.GetInt(119)].InjectedQuantity = ResourceAccess.GetFloat(299);
            Entries[ResourceAccess.GetInt(77)].InjectedQuantity = ResourceAccess.GetFloat(300);
            Entries[ResourceAccess.GetInt(127)].InjectedQuantity = ResourceAccess.GetFloat(301);
            Entries[ResourceAccess.GetInt(145)].InjectedQuantity = ResourceAccess.GetFloat(302);
            Entries[ResourceAccess.GetInt(149)].InjectedQuantity = ResourceAccess.GetFloat(303);
            Entries[ResourceAccess.GetInt(111)].InjectedQuantity = ResourceAccess.GetFloat(304);
            // This is the last InjectedQuantity write in this branch. The copy loop below runs
            // after it, so the corrector receives the finished values.
            Entries[ResourceAccess.GetInt(153)].InjectedQuantity = ResourceAccess.GetFloat(305);

            // The corrector is used only for the single call at the end of this branch.
            TargetCorrector corrector = new TargetCorrector();

            // Same length as Entries, so an index means the same entry in both arrays. Because
            // civdata is a value type, the corrector works on separate values and cannot change
            // Entries through copy.
            Ixrora.civdata[] copy = new Ixrora.civdata[Entries.Length];

            // Only every step-th entry from the stored start index is copied, and only these three
            // fields. Entries skipped by the step stay zero in copy but are still part of the
            // array handed to the corrector.
            for (int i = ResourceAccess.GetInt(1); i < Entries.Length; i += ResourceAccess.GetInt(4))
            {
                // The loop starts at the same key as the ref entry and steps by the same key as
                // the press loops. Its bound is Entries.Length rather than a lookup, so it runs to
                // the last step-spaced index in the array.
                copy[i].ElapsedTime = Entries[i].ElapsedTime;
                copy[i].press = Entries[i].press;
                copy[i].InjectedQuantity = Entries[i].InjectedQuantity;
            }

            // Both strings are fetched by numeric key just before the call and passed on
            // unchanged. How they are used is up to ComputeCorrectionValues.
            string targetPath = StringResources.LookupString(5327);
            string familyPath = StringResources.LookupString(5272);

            // The last argument is one more ResourceAccess lookup, key 193. The corrector's result
            // goes straight into CodeEncoder.EncodeList and is not written back into Entries.
            CodeEncoder.EncodeList(corrector.ComputeCorrectionValues(copy, targetPath, familyPath, ResourceAccess.GetInt(193)));
        }
    }
}
