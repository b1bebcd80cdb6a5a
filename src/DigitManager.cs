/*
 * Shortens huge BigInteger values for display by dropping each group of three digits and adding a
 * suffix, such as "1.23K" for 1234. It also offers powers of ten, comma-grouped integers and
 * string joining. Awake fills the digitNames suffix table only on the instance that survives as
 * the singleton. ConDigitText reads that table, so it must not run on any number longer than three
 * digits before Awake, or the lookup throws. The instance is kept across scene loads, so the table
 * is built once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Numerics;
using System.Text;

/// <summary>
/// 数字管理用マネージャー
/// </summary>
public class DigitManager : SingletonMonoBehaviour<DigitManager>
{
    // 数値表記設定リスト
    Dictionary<int, string> digitNames = new Dictionary<int, string>();

    /// <summary>
    /// A duplicate instance is destroyed and returns before the table is filled, so only the kept
    /// instance owns a filled digitNames.
    /// </summary>
    public void Awake()
    {
        if (this != SingletonMonoBehaviour<DigitManager>.Instance)
        {
            Destroy(this.gameObject);
            return;
        }

        // The manager and its table outlive scene loads, so the later Main reload does not rebuild
        // them.
        DontDestroyOnLoad(this.gameObject);

        // Each key is the number of three-digit groups removed from the value: 1 is thousands, 2
        // millions. Keys run without gaps from 1 to 333, the limit checked in ConDigitText.
        digitNames.Add(1, "K");
        digitNames.Add(2, "M");
        digitNames.Add(3, "G");
        digitNames.Add(4, "T");
        // From key 5 the suffixes are letter pairs that advance like counting, Aa through Az, then
        // Ba and onward.
        digitNames.Add(5, "Aa");
        digitNames.Add(6, "Ab");
        digitNames.Add(7, "Ac");
        digitNames.Add(8, "Ad");
        digitNames.Add(9, "Ae");
        digitNames.Add(10, "Af");
        digitNames.Add(11, "Ag");
        digitNames.Add(12, "Ah");
        digitNames.Add(13, "Ai");
        digitNames.Add(14, "Aj");
        digitNames.Add(15, "Ak");
        digitNames.Add(16, "Al");
        digitNames.Add(17, "Am");
        digitNames.Add(18, "An");
        digitNames.Add(19, "Ao");
        digitNames.Add(20, "Ap");
        digitNames.Add(21, "Aq");
        digitNames.Add(22, "Ar");
        digitNames.Add(23, "As");
        digitNames.Add(24, "At");
        digitNames.Add(25, "Au");
        digitNames.Add(26, "Av");
        digitNames.Add(27, "Aw");
        digitNames.Add(28, "Ax");
        digitNames.Add(29, "Ay");
        digitNames.Add(30, "Az");
        digitNames.Add(31, "Ba");
        digitNames.Add(32, "Bb");
        digitNames.Add(33, "Bc");
        digitNames.Add(34, "Bd");
        digitNames.Add(35, "Be");
        digitNames.Add(36, "Bf");
        digitNames.Add(37, "Bg");
        digitNames.Add(38, "Bh");
        digitNames.Add(39, "Bi");
        digitNames.Add(40, "Bj");
        digitNames.Add(41, "Bk");
        digitNames.Add(42, "Bl");
        digitNames.Add(43, "Bm");
        digitNames.Add(44, "Bn");
        digitNames.Add(45, "Bo");
        digitNames.Add(46, "Bp");
        digitNames.Add(47, "Bq");
        digitNames.Add(48, "Br");
        digitNames.Add(49, "Bs");
        digitNames.Add(50, "Bt");
        digitNames.Add(51, "Bu");
        digitNames.Add(52, "Bv");
        digitNames.Add(53, "Bw");
        digitNames.Add(54, "Bx");
        digitNames.Add(55, "By");
        digitNames.Add(56, "Bz");
        digitNames.Add(57, "Ca");
        digitNames.Add(58, "Cb");
        digitNames.Add(59, "Cc");
        digitNames.Add(60, "Cd");
        digitNames.Add(61, "Ce");
        digitNames.Add(62, "Cf");
        digitNames.Add(63, "Cg");
        digitNames.Add(64, "Ch");
        digitNames.Add(65, "Ci");
        digitNames.Add(66, "Cj");
        digitNames.Add(67, "Ck");
        digitNames.Add(68, "Cl");
        digitNames.Add(69, "Cm");
        digitNames.Add(70, "Cn");
        digitNames.Add(71, "Co");
        digitNames.Add(72, "Cp");
        digitNames.Add(73, "Cq");
        digitNames.Add(74, "Cr");
        digitNames.Add(75, "Cs");
        digitNames.Add(76, "Ct");
        digitNames.Add(77, "Cu");
        digitNames.Add(78, "Cv");
        digitNames.Add(79, "Cw");
        digitNames.Add(80, "Cx");
        digitNames.Add(81, "Cy");
        digitNames.Add(82, "Cz");
        digitNames.Add(83, "Da");
        digitNames.Add(84, "Db");
        digitNames.Add(85, "Dc");
        digitNames.Add(86, "Dd");
        digitNames.Add(87, "De");
        digitNames.Add(88, "Df");
        digitNames.Add(89, "Dg");
        digitNames.Add(90, "Dh");
        digitNames.Add(91, "Di");
        digitNames.Add(92, "Dj");
        digitNames.Add(93, "Dk");
        digitNames.Add(94, "Dl");
        digitNames.Add(95, "Dm");
        digitNames.Add(96, "Dn");
        digitNames.Add(97, "Do");
        digitNames.Add(98, "Dp");
        digitNames.Add(99, "Dq");
        digitNames.Add(100, "Dr");
        digitNames.Add(101, "Ds");
        digitNames.Add(102, "Dt");
        digitNames.Add(103, "Du");
        digitNames.Add(104, "Dv");
        digitNames.Add(105, "Dw");
        digitNames.Add(106, "Dx");
        digitNames.Add(107, "Dy");
        digitNames.Add(108, "Dz");
        digitNames.Add(109, "Ea");
        digitNames.Add(110, "Eb");
        digitNames.Add(111, "Ec");
        digitNames.Add(112, "Ed");
        digitNames.Add(113, "Ee");
        digitNames.Add(114, "Ef");
        digitNames.Add(115, "Eg");
        digitNames.Add(116, "Eh");
        digitNames.Add(117, "Ei");
        digitNames.Add(118, "Ej");
        digitNames.Add(119, "Ek");
        digitNames.Add(120, "El");
        digitNames.Add(121, "Em");
        digitNames.Add(122, "En");
        digitNames.Add(123, "Eo");
        digitNames.Add(124, "Ep");
        digitNames.Add(125, "Eq");
        digitNames.Add(126, "Er");
        digitNames.Add(127, "Es");
        digitNames.Add(128, "Et");
        digitNames.Add(129, "Eu");
        digitNames.Add(130, "Ev");
        digitNames.Add(131, "Ew");
        digitNames.Add(132, "Ex");
        digitNames.Add(133, "Ey");
        digitNames.Add(134, "Ez");
        digitNames.Add(135, "Fa");
        digitNames.Add(136, "Fb");
        digitNames.Add(137, "Fc");
        digitNames.Add(138, "Fd");
        digitNames.Add(139, "Fe");
        digitNames.Add(140, "Ff");
        digitNames.Add(141, "Fg");
        digitNames.Add(142, "Fh");
        digitNames.Add(143, "Fi");
        digitNames.Add(144, "Fj");
        digitNames.Add(145, "Fk");
        digitNames.Add(146, "Fl");
        digitNames.Add(147, "Fm");
        digitNames.Add(148, "Fn");
        digitNames.Add(149, "Fo");
        digitNames.Add(150, "Fp");
        digitNames.Add(151, "Fq");
        digitNames.Add(152, "Fr");
        digitNames.Add(153, "Fs");
        digitNames.Add(154, "Ft");
        digitNames.Add(155, "Fu");
        digitNames.Add(156, "Fv");
        digitNames.Add(157, "Fw");
        digitNames.Add(158, "Fx");
        digitNames.Add(159, "Fy");
        digitNames.Add(160, "Fz");
        digitNames.Add(161, "Ga");
        digitNames.Add(162, "Gb");
        digitNames.Add(163, "Gc");
        digitNames.Add(164, "Gd");
        digitNames.Add(165, "Ge");
        digitNames.Add(166, "Gf");
        digitNames.Add(167, "Gg");
        digitNames.Add(168, "Gh");
        digitNames.Add(169, "Gi");
        digitNames.Add(170, "Gj");
        digitNames.Add(171, "Gk");
        digitNames.Add(172, "Gl");
        digitNames.Add(173, "Gm");
        digitNames.Add(174, "Gn");
        digitNames.Add(175, "Go");
        digitNames.Add(176, "Gp");
        digitNames.Add(177, "Gq");
        digitNames.Add(178, "Gr");
        digitNames.Add(179, "Gs");
        digitNames.Add(180, "Gt");
        digitNames.Add(181, "Gu");
        digitNames.Add(182, "Gv");
        digitNames.Add(183, "Gw");
        digitNames.Add(184, "Gx");
        digitNames.Add(185, "Gy");
        digitNames.Add(186, "Gz");
        digitNames.Add(187, "Ha");
        digitNames.Add(188, "Hb");
        digitNames.Add(189, "Hc");
        digitNames.Add(190, "Hd");
        digitNames.Add(191, "He");
        digitNames.Add(192, "Hf");
        digitNames.Add(193, "Hg");
        digitNames.Add(194, "Hh");
        digitNames.Add(195, "Hi");
        digitNames.Add(196, "Hj");
        digitNames.Add(197, "Hk");
        digitNames.Add(198, "Hl");
        digitNames.Add(199, "Hm");
        digitNames.Add(200, "Hn");
        digitNames.Add(201, "Ho");
        digitNames.Add(202, "Hp");
        digitNames.Add(203, "Hq");
        digitNames.Add(204, "Hr");
        digitNames.Add(205, "Hs");
        digitNames.Add(206, "Ht");
        digitNames.Add(207, "Hu");
        digitNames.Add(208, "Hv");
        digitNames.Add(209, "Hw");
        digitNames.Add(210, "Hx");
        digitNames.Add(211, "Hy");
        digitNames.Add(212, "Hz");
        digitNames.Add(213, "Ia");
        digitNames.Add(214, "Ib");
        digitNames.Add(215, "Ic");
        digitNames.Add(216, "Id");
        digitNames.Add(217, "Ie");
        digitNames.Add(218, "If");
        digitNames.Add(219, "Ig");
        digitNames.Add(220, "Ih");
        digitNames.Add(221, "Ii");
        digitNames.Add(222, "Ij");
        digitNames.Add(223, "Ik");
        digitNames.Add(224, "Il");
        digitNames.Add(225, "Im");
        digitNames.Add(226, "In");
        digitNames.Add(227, "Io");
        digitNames.Add(228, "Ip");
        digitNames.Add(229, "Iq");
        digitNames.Add(230, "Ir");
        digitNames.Add(231, "Is");
        digitNames.Add(232, "It");
        digitNames.Add(233, "Iu");
        digitNames.Add(234, "Iv");
        digitNames.Add(235, "Iw");
        digitNames.Add(236, "Ix");
        digitNames.Add(237, "Iy");
        digitNames.Add(238, "Iz");
        digitNames.Add(239, "Ja");
        digitNames.Add(240, "Jb");
        digitNames.Add(241, "Jc");
        digitNames.Add(242, "Jd");
        digitNames.Add(243, "Je");
        digitNames.Add(244, "Jf");
        digitNames.Add(245, "Jg");
        digitNames.Add(246, "Jh");
        digitNames.Add(247, "Ji");
        digitNames.Add(248, "Jj");
        digitNames.Add(249, "Jk");
        digitNames.Add(250, "Jl");
        digitNames.Add(251, "Jm");
        digitNames.Add(252, "Jn");
        digitNames.Add(253, "Jo");
        digitNames.Add(254, "Jp");
        digitNames.Add(255, "Jq");
        digitNames.Add(256, "Jr");
        digitNames.Add(257, "Js");
        digitNames.Add(258, "Jt");
        digitNames.Add(259, "Ju");
        digitNames.Add(260, "Jv");
        digitNames.Add(261, "Jw");
        digitNames.Add(262, "Jx");
        digitNames.Add(263, "Jy");
        digitNames.Add(264, "Jz");
        digitNames.Add(265, "Ka");
        digitNames.Add(266, "Kb");
        digitNames.Add(267, "Kc");
        digitNames.Add(268, "Kd");
        digitNames.Add(269, "Ke");
        digitNames.Add(270, "Kf");
        digitNames.Add(271, "Kg");
        digitNames.Add(272, "Kh");
        digitNames.Add(273, "Ki");
        digitNames.Add(274, "Kj");
        digitNames.Add(275, "Kk");
        digitNames.Add(276, "Kl");
        digitNames.Add(277, "Km");
        digitNames.Add(278, "Kn");
        digitNames.Add(279, "Ko");
        digitNames.Add(280, "Kp");
        digitNames.Add(281, "Kq");
        digitNames.Add(282, "Kr");
        digitNames.Add(283, "Ks");
        digitNames.Add(284, "Kt");
        digitNames.Add(285, "Ku");
        digitNames.Add(286, "Kv");
        digitNames.Add(287, "Kw");
        digitNames.Add(288, "Kx");
        digitNames.Add(289, "Ky");
        digitNames.Add(290, "Kz");
        digitNames.Add(291, "La");
        digitNames.Add(292, "Lb");
        digitNames.Add(293, "Lc");
        digitNames.Add(294, "Ld");
        digitNames.Add(295, "Le");
        digitNames.Add(296, "Lf");
        digitNames.Add(297, "Lg");
        digitNames.Add(298, "Lh");
        digitNames.Add(299, "Li");
        digitNames.Add(300, "Lj");
        digitNames.Add(301, "Lk");
        digitNames.Add(302, "Ll");
        digitNames.Add(303, "Lm");
        digitNames.Add(304, "Ln");
        digitNames.Add(305, "Lo");
        digitNames.Add(306, "Lp");
        digitNames.Add(307, "Lq");
        digitNames.Add(308, "Lr");
        digitNames.Add(309, "Ls");
        digitNames.Add(310, "Lt");
        digitNames.Add(311, "Lu");
        digitNames.Add(312, "Lv");
        digitNames.Add(313, "Lw");
        digitNames.Add(314, "Lx");
        digitNames.Add(315, "Ly");
        digitNames.Add(316, "Lz");
        digitNames.Add(317, "Ma");
        digitNames.Add(318, "Mb");
        digitNames.Add(319, "Mc");
        digitNames.Add(320, "Md");
        digitNames.Add(321, "Me");
        digitNames.Add(322, "Mf");
        digitNames.Add(323, "Mg");
        digitNames.Add(324, "Mh");
        digitNames.Add(325, "Mi");
        digitNames.Add(326, "Mj");
        digitNames.Add(327, "Mk");
        digitNames.Add(328, "Ml");
        digitNames.Add(329, "Mm");
        digitNames.Add(330, "Mn");
        digitNames.Add(331, "Mo");
        digitNames.Add(332, "Mp");
        // 333 is the largest key, and ConDigitText turns any larger group count into a fixed
        // string instead of looking it up.
        digitNames.Add(333, "Mq");
    }

    //=====================================================================
    // 数字を置き換え
    //=====================================================================

    public string ConDigitText(BigInteger val)
    {
        // A negative value is its magnitude with the sign in front, so the sign takes no digit place.
        if (val < 0) { return "-" + ConDigitText(-val); }
        // Plain decimal digits with no sign, because negatives were handled above, so Length is
        // the digit count.
        string VisualtextNum = val.ToString();

        int digit = 3;//標準設定は３刻みで単位表示

        // Up to three digits need no suffix: 999 returns "999" and 0 returns "0".
        if (VisualtextNum.Length <= digit)
        {
            return VisualtextNum;
        }

        int inDight = VisualtextNum.Length;

        string addText = string.Empty;
        // Subtracting one keeps the leading part between one and three digits. Examples: 1234 has
        // 4 digits, (4-1)/3 = 1, giving "K". 999999 has 6 digits and also gives 1. 1000000 has 7
        // digits, 6/3 = 2, giving "M".
        int idents = (inDight-1) / digit;
        // Above 333 groups, meaning about a thousand digits or more, the table has no entry, so
        // the else branch is used.
        if (idents <= 333)
        {
            string addDigit = digitNames[idents];

            // Digits left in front of the suffix, 1 to 3. For 1234, 4 - 1*3 = 1, so the leading
            // part is "1".
            int numPts = inDight - idents * digit;

            string numTxt01 = VisualtextNum.Substring(0, numPts);
            // At least three digits follow the leading part whenever idents is 1 or more, so these
            // one- and two-character substrings stay in range.
            string numTxt02 = VisualtextNum.Substring(numPts, 1);
            string numTxt03 = VisualtextNum.Substring(numPts + 1, 1);
            string numTxt04 = VisualtextNum.Substring(numPts, 2);//小数点以下二桁

            // Each branch ends with the same two digits that follow the leading part. The decimals
            // are cut, not rounded: 1239 gives "1.23K" and 1005 gives "1.00K".
            string digitTxt = "00";
            if (numTxt03 != "0")
            {
                digitTxt = numTxt04;
            }
            else if (numTxt02 != "0")
            {
                digitTxt = numTxt02 + "0";
            }

            addText = numTxt01;
            // digitTxt always has two characters here, so every suffixed result has two decimals,
            // such as 1000000 giving "1.00M".
            if (digitTxt != string.Empty)
            {
                addText += "." + digitTxt;
            }

            addText += addDigit;
        }
        else
        {
            // Fixed text used for values too long for the suffix table.
            addText = "999.99mq";
        }

        return addText;
    }

    //=====================================================================
    // 桁換算計算
    //=====================================================================

    public BigInteger ConCalDigit(int digitNum)
    {
        // Zero gives 0 rather than 1.
        if (digitNum == 0)
        {
            return new BigInteger(0);
        }

        // Starts at 10 and multiplies digitNum-1 more times, giving 10^digitNum: 3 gives 1000. A
        // negative digitNum skips the loop and returns 10.
        BigInteger Kisu = new BigInteger(10);
        for (int i = 1; i < digitNum; i++)
        {
            Kisu = Kisu * 10;
        }

        return Kisu;
    }

    //=====================================================================
    // 標準カンマ付き数字
    //=====================================================================

    public string DigitFormat(int value)
    {
        // "#,0" inserts group separators and always shows at least one digit: 1234567 gives
        // "1,234,567" with the current culture's separator. 0 gives "0", and negative values keep
        // their minus sign.
        string sendText = string.Format("{0:#,0}", value);

        return sendText;
    }

    //=====================================================================
    // 文字列の結合
    //=====================================================================

    public string StringBuilder(params string[] msgs)
    {
        StringBuilder sb = new StringBuilder();
        // Pieces are appended in argument order with nothing between them. No arguments give an
        // empty string, and a null entry adds nothing.
        for (int i = 0; i < msgs.Length; i++)
        {
            sb.Append(msgs[i]);
        }

        return sb.ToString();
    }
}
