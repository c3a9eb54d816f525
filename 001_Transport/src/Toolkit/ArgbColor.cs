/*
 * Defines a color made of four public bytes for alpha, red, green and blue, plus 1388 shared
 * preset instances, Color1 through Color1388. Two constructors set the channels directly: one
 * takes alpha first, and the other fixes alpha at 255. The parameterless constructor leaves every
 * channel at zero. Every preset is a static readonly field built with the three-byte constructor
 * during the type's static initialization, so every preset has Alpha 255. Callers reach presets
 * only by field name. The instances are shared, and their channel bytes stay writable through any
 * reference.
 */
namespace Toolkit
{
    /// <summary>Represents a color as alpha, red, green and blue bytes.</summary>
    public class ArgbColor
    {
        /// <summary>
        /// Opacity byte, from 0 to 255. The three-argument constructor sets it to 255, and the
        /// parameterless constructor leaves it at 0. A color made with new ArgbColor() and then
        /// given only red, green and blue therefore keeps Alpha 0 unless the caller also sets
        /// Alpha. It is a public field rather than a property, so a write is not validated and
        /// raises no notification.
        /// </summary>
        public byte Alpha;
        /// <summary>
        /// Red channel as an unsigned byte, so no value outside 0 to 255 can be stored. Arithmetic
        /// on it happens in int: with Red at 250, Red + 10 gives 260. Casting that back with (byte)
        /// in an unchecked context wraps it to 4 rather than clamping it to 255. In a checked
        /// context the same cast throws OverflowException instead.
        /// </summary>
        public byte Red;
        /// <summary>
        /// Green channel, written only by the two channel-taking constructors or directly by
        /// callers. The object is a reference type, so a write made through one reference to an
        /// instance is seen through every other reference to that same instance. This includes the
        /// shared preset fields below.
        /// </summary>
        public byte Green;
        /// <summary>
        /// Blue channel, the last argument in both channel-taking constructors. The four fields are
        /// declared in alpha, red, green, blue order, which matches the four-argument constructor's
        /// parameter order. Nothing in this class packs them into a single integer or depends on
        /// their declaration order.
        /// </summary>
        public byte Blue;

        /// <summary>
        /// Stores all four channels exactly as given, with no scaling or checking beyond what the
        /// byte type allows. Alpha comes first: new ArgbColor(128, 10, 20, 30) gives Alpha 128, Red
        /// 10, Green 20 and Blue 30. Int literals work because a constant int from 0 to 255
        /// converts implicitly to byte. A constant such as 300 fails to compile, and an int
        /// variable needs an explicit cast.
        /// </summary>
        public ArgbColor(byte alpha, byte red, byte green, byte blue)
        {
            // Each assignment copies one byte into its own field. None of the four reads another
            // field, so their order has no effect on the result.
            this.Alpha = alpha;
            this.Red = red;
            this.Green = green;
            this.Blue = blue;
        }

        /// <summary>
        /// Builds an opaque color from red, green and blue only, forcing Alpha to 255, the largest
        /// byte value. Overload resolution picks this constructor for any three-argument call: new
        /// ArgbColor(49, 140, 231) yields Alpha 255, Red 49, Green 140 and Blue 231. It assigns its
        /// fields itself instead of calling the four-argument constructor, so a change to that
        /// constructor's body does not carry over here.
        /// </summary>
        public ArgbColor(byte red, byte green, byte blue)
        {
            // Alpha gets a fixed 255 rather than a parameter. Every preset in this class goes
            // through this line, which is why all of them have the same alpha. A caller who writes
            // new ArgbColor(255, 0, 0, 0), expecting a red color, instead reaches the
            // four-argument constructor and gets Alpha 255 with all three color channels at 0.
            this.Alpha = 255;
            this.Red = red;
            this.Green = green;
            this.Blue = blue;
        }

        /// <summary>
        /// Leaves all four bytes at the default of zero, including Alpha. The result therefore
        /// differs from new ArgbColor(0, 0, 0), which has Alpha 255. Callers that want an opaque
        /// color from this constructor must assign Alpha themselves as well as the three color
        /// channels.
        /// </summary>
        public ArgbColor()
        {
        }

        /// <summary>
        /// First of 1388 presets, declared as Color1 through Color1388 in numeric order with no
        /// gaps. readonly fixes only the reference each field holds, so the field cannot point to
        /// another instance after type initialization. The Alpha, Red, Green and Blue bytes of the
        /// referenced instance stay writable by any code, and such a write changes what every later
        /// reader of this preset sees. Code that needs a modified variant can build a new instance
        /// from the preset's four bytes.
        /// </summary>
        public static readonly ArgbColor Color1 = new ArgbColor(49, 140, 231);
        /// <summary>
        /// Holds the same channel values as Color22 (172, 229, 238), but the two are separate
        /// objects. The class does not override Equals, GetHashCode or the == operator, so Color2
        /// == Color22 and Color2.Equals(Color22) are both false under reference comparison. Code
        /// that compares or looks up presets by color has to compare the four bytes.
        /// </summary>
        public static readonly ArgbColor Color2 = new ArgbColor(172, 229, 238);
        /// <summary>
        /// The runtime runs these field initializers in declaration order as part of the type's
        /// static initialization. Each one allocates one object, so reaching the presets for the
        /// first time allocates all 1388 of them. The runtime performs this initialization once,
        /// even when several threads touch the class at the same moment. Later writes to the
        /// channel bytes have no such coordination.
        /// </summary>
        public static readonly ArgbColor Color3 = new ArgbColor(250, 240, 190);
        /// <summary>
        /// The arguments are int literals, and each fits in a byte, so the implicit constant
        /// conversion compiles. The values are stored as given, with no gamma, premultiplication or
        /// normalization. Averaging the channels must be done in int: (138 + 3 + 3) / 3 gives 48
        /// after integer division, because the sum 144 already exceeds the byte range as 3 channels
        /// grow.
        /// </summary>
        public static readonly ArgbColor Color4 = new ArgbColor(138, 3, 3);
        /// <summary>
        /// Green is 0 here. Zero is an ordinary stored value and not a marker for an unset channel.
        /// The class has no notion of an unset color apart from the all-zero instance the
        /// parameterless constructor produces, and that instance differs from every preset because
        /// its Alpha is 0.
        /// </summary>
        public static readonly ArgbColor Color5 = new ArgbColor(209, 0, 28);
        public static readonly ArgbColor Color6 = new ArgbColor(102, 0, 0);
        /// <summary>
        /// Differences between presets are easy to compute per channel in int. Color7 (164, 19, 19)
        /// minus Color4 (138, 3, 3) gives 26, 16 and 16. Subtracting the larger from the smaller
        /// gives negative ints, for example -26, which turn into large bytes if cast back without
        /// care: (byte)-26 is 230 in an unchecked context.
        /// </summary>
        public static readonly ArgbColor Color7 = new ArgbColor(164, 19, 19);
        public static readonly ArgbColor Color8 = new ArgbColor(99, 15, 15);
        /// <summary>
        /// Preset names carry only a number, and that number is the field's position in this list,
        /// so it says nothing about the channel values. Finding a preset with given bytes means
        /// searching by value. Several searches will find more than one match, because some value
        /// sets appear under more than one name.
        /// </summary>
        public static readonly ArgbColor Color9 = new ArgbColor(31, 117, 254);
        public static readonly ArgbColor Color10 = new ArgbColor(0, 147, 175);
        public static readonly ArgbColor Color11 = new ArgbColor(0, 135, 189);
        public static readonly ArgbColor Color12 = new ArgbColor(0, 24, 168);
        public static readonly ArgbColor Color13 = new ArgbColor(51, 51, 153);
        public static readonly ArgbColor Color14 = new ArgbColor(2, 71, 254);
        public static readonly ArgbColor Color15 = new ArgbColor(162, 162, 208);
        public static readonly ArgbColor Color16 = new ArgbColor(0, 185, 251);
        public static readonly ArgbColor Color17 = new ArgbColor(0, 136, 220);
        /// <summary>
        /// Holds (102, 153, 204), the same bytes as Color661. Both are reachable and distinct
        /// instances, so writing to Color18.Red leaves Color661 unchanged even though the two start
        /// equal.
        /// </summary>
        public static readonly ArgbColor Color18 = new ArgbColor(102, 153, 204);
        public static readonly ArgbColor Color19 = new ArgbColor(13, 152, 186);
        public static readonly ArgbColor Color20 = new ArgbColor(6, 78, 64);
        public static readonly ArgbColor Color21 = new ArgbColor(93, 173, 236);
        public static readonly ArgbColor Color22 = new ArgbColor(172, 229, 238);
        public static readonly ArgbColor Color23 = new ArgbColor(85, 53, 146);
        public static readonly ArgbColor Color24 = new ArgbColor(18, 97, 128);
        public static readonly ArgbColor Color25 = new ArgbColor(138, 43, 226);
        public static readonly ArgbColor Color26 = new ArgbColor(115, 102, 189);
        public static readonly ArgbColor Color27 = new ArgbColor(77, 26, 127);
        public static readonly ArgbColor Color28 = new ArgbColor(80, 114, 167);
        public static readonly ArgbColor Color29 = new ArgbColor(79, 134, 247);
        public static readonly ArgbColor Color30 = new ArgbColor(28, 28, 240);
        public static readonly ArgbColor Color31 = new ArgbColor(222, 93, 131);
        /// <summary>
        /// Same channel values as Color729 (121, 68, 59). A dictionary keyed by ArgbColor uses the
        /// default reference-based hash and equality, so these two presets become two separate keys
        /// even though their bytes match.
        /// </summary>
        public static readonly ArgbColor Color32 = new ArgbColor(121, 68, 59);
        public static readonly ArgbColor Color33 = new ArgbColor(0, 149, 182);
        public static readonly ArgbColor Color34 = new ArgbColor(227, 218, 201);
        public static readonly ArgbColor Color35 = new ArgbColor(221, 226, 106);
        public static readonly ArgbColor Color36 = new ArgbColor(204, 0, 0);
        public static readonly ArgbColor Color37 = new ArgbColor(0, 106, 78);
        public static readonly ArgbColor Color38 = new ArgbColor(135, 50, 96);
        public static readonly ArgbColor Color39 = new ArgbColor(115, 101, 72);
        public static readonly ArgbColor Color40 = new ArgbColor(0, 112, 255);
        public static readonly ArgbColor Color41 = new ArgbColor(135, 65, 63);
        public static readonly ArgbColor Color42 = new ArgbColor(181, 166, 66);
        public static readonly ArgbColor Color43 = new ArgbColor(203, 65, 84);
        /// <summary>
        /// Same bytes as Color141 (29, 172, 214). A reverse lookup built from bytes to field name
        /// has to allow several names per key, or it keeps whichever name is inserted last.
        /// </summary>
        public static readonly ArgbColor Color44 = new ArgbColor(29, 172, 214);
        public static readonly ArgbColor Color45 = new ArgbColor(235, 236, 240);
        public static readonly ArgbColor Color46 = new ArgbColor(102, 255, 0);
        public static readonly ArgbColor Color47 = new ArgbColor(191, 148, 228);
        public static readonly ArgbColor Color48 = new ArgbColor(216, 145, 239);
        /// <summary>
        /// Holds (195, 33, 72), matching Color690. Reordering the field declarations never changes
        /// a preset's value, since each initializer only calls a constructor and reads no other
        /// field. Renaming or removing a field, however, breaks every caller that uses that name.
        /// </summary>
        public static readonly ArgbColor Color49 = new ArgbColor(195, 33, 72);
        public static readonly ArgbColor Color50 = new ArgbColor(25, 116, 210);
        /// <summary>
        /// Red is at its maximum of 255 and Blue is 127, which is 255 / 2 rounded down by integer
        /// division. Color1051 holds the identical triple (255, 0, 127).
        /// </summary>
        public static readonly ArgbColor Color51 = new ArgbColor(255, 0, 127);
        public static readonly ArgbColor Color52 = new ArgbColor(8, 232, 222);
        public static readonly ArgbColor Color53 = new ArgbColor(209, 159, 232);
        public static readonly ArgbColor Color54 = new ArgbColor(255, 170, 29);
        public static readonly ArgbColor Color55 = new ArgbColor(51, 153, 255);
        public static readonly ArgbColor Color56 = new ArgbColor(244, 187, 255);
        /// <summary>
        /// Same channel values as Color669 (255, 85, 163). Swapping the red and blue arguments by
        /// mistake would give (163, 85, 255), which is a different set of bytes, so argument order
        /// matters for this preset.
        /// </summary>
        public static readonly ArgbColor Color57 = new ArgbColor(255, 85, 163);
        public static readonly ArgbColor Color58 = new ArgbColor(251, 96, 127);
        public static readonly ArgbColor Color59 = new ArgbColor(0, 66, 37);
        public static readonly ArgbColor Color60 = new ArgbColor(136, 84, 11);
        public static readonly ArgbColor Color61 = new ArgbColor(205, 127, 50);
        public static readonly ArgbColor Color62 = new ArgbColor(176, 141, 87);
        public static readonly ArgbColor Color63 = new ArgbColor(115, 112, 0);
        public static readonly ArgbColor Color64 = new ArgbColor(153, 51, 0);
        public static readonly ArgbColor Color65 = new ArgbColor(175, 89, 62);
        public static readonly ArgbColor Color66 = new ArgbColor(150, 75, 0);
        /// <summary>
        /// Same bytes as Color1020 (165, 42, 42). Green and Blue are equal here, so swapping only
        /// those two arguments by mistake would leave this preset unchanged and hide the error.
        /// </summary>
        public static readonly ArgbColor Color67 = new ArgbColor(165, 42, 42);
        /// <summary>
        /// One of three presets holding (107, 68, 35); Color413 and Color575 hold the same bytes.
        /// Each of the three is a separate allocation during static initialization.
        /// </summary>
        public static readonly ArgbColor Color68 = new ArgbColor(107, 68, 35);
        public static readonly ArgbColor Color69 = new ArgbColor(175, 110, 77);
        public static readonly ArgbColor Color70 = new ArgbColor(95, 25, 51);
        public static readonly ArgbColor Color71 = new ArgbColor(74, 44, 42);
        public static readonly ArgbColor Color72 = new ArgbColor(204, 153, 102);
        /// <summary>
        /// Same channel values as Color389 (27, 77, 62). Because the class stores only the four
        /// bytes and no name, an instance cannot report which preset field it came from. Two
        /// presets with equal bytes can only be told apart by reference.
        /// </summary>
        public static readonly ArgbColor Color73 = new ArgbColor(27, 77, 62);
        public static readonly ArgbColor Color74 = new ArgbColor(255, 193, 204);
        public static readonly ArgbColor Color75 = new ArgbColor(231, 254, 255);
        public static readonly ArgbColor Color76 = new ArgbColor(123, 182, 97);
        public static readonly ArgbColor Color77 = new ArgbColor(240, 220, 130);
        public static readonly ArgbColor Color78 = new ArgbColor(72, 6, 7);
        /// <summary>
        /// Holds (128, 0, 32), the same as Color853. Red 128 is the first byte value whose top bit
        /// is set; the class treats it as an ordinary unsigned value, since byte is unsigned in C#.
        /// </summary>
        public static readonly ArgbColor Color79 = new ArgbColor(128, 0, 32);
        public static readonly ArgbColor Color80 = new ArgbColor(222, 184, 135);
        public static readonly ArgbColor Color81 = new ArgbColor(161, 122, 116);
        public static readonly ArgbColor Color82 = new ArgbColor(204, 85, 0);
        public static readonly ArgbColor Color83 = new ArgbColor(233, 116, 81);
        public static readonly ArgbColor Color84 = new ArgbColor(138, 51, 36);
        public static readonly ArgbColor Color85 = new ArgbColor(36, 160, 237);
        public static readonly ArgbColor Color86 = new ArgbColor(189, 51, 164);
        public static readonly ArgbColor Color87 = new ArgbColor(112, 41, 99);
        public static readonly ArgbColor Color88 = new ArgbColor(83, 104, 114);
        public static readonly ArgbColor Color89 = new ArgbColor(95, 158, 160);
        public static readonly ArgbColor Color90 = new ArgbColor(169, 178, 195);
        public static readonly ArgbColor Color91 = new ArgbColor(145, 163, 176);
        public static readonly ArgbColor Color92 = new ArgbColor(10, 17, 149);
        public static readonly ArgbColor Color93 = new ArgbColor(0, 107, 60);
        public static readonly ArgbColor Color94 = new ArgbColor(237, 135, 45);
        public static readonly ArgbColor Color95 = new ArgbColor(182, 12, 38);
        public static readonly ArgbColor Color96 = new ArgbColor(227, 0, 34);
        public static readonly ArgbColor Color97 = new ArgbColor(255, 246, 0);
        public static readonly ArgbColor Color98 = new ArgbColor(127, 62, 152);
        /// <summary>
        /// Holds (166, 123, 91), also held by Color427 and Color1259.
        /// </summary>
        public static readonly ArgbColor Color99 = new ArgbColor(166, 123, 91);
        public static readonly ArgbColor Color100 = new ArgbColor(75, 54, 33);
        public static readonly ArgbColor Color101 = new ArgbColor(30, 77, 43);
        public static readonly ArgbColor Color102 = new ArgbColor(252, 255, 164);
        public static readonly ArgbColor Color103 = new ArgbColor(163, 193, 173);
        /// <summary>
        /// First of five presets holding (193, 154, 107). Color346, Color396, Color653 and
        /// Color1367 carry the same bytes, which makes this triple the most repeated one in the
        /// list. Changing one of them through its Red, Green or Blue field does not affect the
        /// other four.
        /// </summary>
        public static readonly ArgbColor Color104 = new ArgbColor(193, 154, 107);
        public static readonly ArgbColor Color105 = new ArgbColor(239, 187, 204);
        public static readonly ArgbColor Color106 = new ArgbColor(120, 134, 107);
        public static readonly ArgbColor Color107 = new ArgbColor(255, 255, 153);
        /// <summary>
        /// Holds (255, 239, 0), the same as Color1376. Blue 0 and Red 255 are both byte limits.
        /// Adding to Red or subtracting from Blue in int and then casting back with (byte) wraps
        /// around in an unchecked context, for example 255 + 1 becomes 0.
        /// </summary>
        public static readonly ArgbColor Color108 = new ArgbColor(255, 239, 0);
        public static readonly ArgbColor Color109 = new ArgbColor(255, 8, 0);
        public static readonly ArgbColor Color110 = new ArgbColor(228, 113, 122);
        /// <summary>
        /// Same bytes as Color336 (0, 191, 255). Red is at the low limit and Blue at the high
        /// limit, so a red/blue argument swap would give (255, 191, 0), a clearly different value.
        /// </summary>
        public static readonly ArgbColor Color111 = new ArgbColor(0, 191, 255);
        public static readonly ArgbColor Color112 = new ArgbColor(89, 39, 32);
        public static readonly ArgbColor Color113 = new ArgbColor(255, 213, 154);
        public static readonly ArgbColor Color114 = new ArgbColor(196, 30, 58);
        public static readonly ArgbColor Color115 = new ArgbColor(0, 204, 153);
        /// <summary>
        /// Holds (150, 0, 24), matching Color507.
        /// </summary>
        public static readonly ArgbColor Color116 = new ArgbColor(150, 0, 24);
        public static readonly ArgbColor Color117 = new ArgbColor(215, 0, 64);
        public static readonly ArgbColor Color118 = new ArgbColor(235, 76, 66);
        public static readonly ArgbColor Color119 = new ArgbColor(255, 0, 56);
        public static readonly ArgbColor Color120 = new ArgbColor(255, 166, 201);
        /// <summary>
        /// Same bytes as Color212 (179, 27, 27). As with other presets where Green equals Blue,
        /// swapping those two arguments would go unnoticed.
        /// </summary>
        public static readonly ArgbColor Color121 = new ArgbColor(179, 27, 27);
        public static readonly ArgbColor Color122 = new ArgbColor(86, 160, 211);
        public static readonly ArgbColor Color123 = new ArgbColor(237, 145, 33);
        public static readonly ArgbColor Color124 = new ArgbColor(0, 86, 63);
        public static readonly ArgbColor Color125 = new ArgbColor(6, 42, 120);
        public static readonly ArgbColor Color126 = new ArgbColor(112, 54, 66);
        public static readonly ArgbColor Color127 = new ArgbColor(201, 90, 73);
        public static readonly ArgbColor Color128 = new ArgbColor(146, 161, 207);
        public static readonly ArgbColor Color129 = new ArgbColor(172, 225, 175);
        /// <summary>
        /// Same bytes as Color137 (0, 123, 167), which is declared six fields later.
        /// </summary>
        public static readonly ArgbColor Color130 = new ArgbColor(0, 123, 167);
        public static readonly ArgbColor Color131 = new ArgbColor(47, 132, 124);
        public static readonly ArgbColor Color132 = new ArgbColor(178, 255, 255);
        public static readonly ArgbColor Color133 = new ArgbColor(73, 151, 208);
        public static readonly ArgbColor Color134 = new ArgbColor(36, 107, 206);
        /// <summary>
        /// Holds (222, 49, 99), the same as Color154. Comparing the two fields with == yields
        /// false, since reference equality is the only equality this class has.
        /// </summary>
        public static readonly ArgbColor Color135 = new ArgbColor(222, 49, 99);
        public static readonly ArgbColor Color136 = new ArgbColor(236, 59, 131);
        public static readonly ArgbColor Color137 = new ArgbColor(0, 123, 167);
        public static readonly ArgbColor Color138 = new ArgbColor(42, 82, 190);
        public static readonly ArgbColor Color139 = new ArgbColor(0, 20, 64);
        public static readonly ArgbColor Color140 = new ArgbColor(109, 155, 195);
        /// <summary>
        /// Declared with (29, 172, 214), the same triple as Color44 near the start of the list.
        /// </summary>
        public static readonly ArgbColor Color141 = new ArgbColor(29, 172, 214);
        public static readonly ArgbColor Color142 = new ArgbColor(0, 122, 165);
        public static readonly ArgbColor Color143 = new ArgbColor(224, 60, 49);
        public static readonly ArgbColor Color144 = new ArgbColor(160, 120, 90);
        public static readonly ArgbColor Color145 = new ArgbColor(247, 231, 206);
        public static readonly ArgbColor Color146 = new ArgbColor(241, 221, 207);
        public static readonly ArgbColor Color147 = new ArgbColor(54, 69, 79);
        public static readonly ArgbColor Color148 = new ArgbColor(35, 43, 43);
        public static readonly ArgbColor Color149 = new ArgbColor(208, 116, 139);
        /// <summary>
        /// Holds (230, 143, 172), the same bytes as Color643.
        /// </summary>
        public static readonly ArgbColor Color150 = new ArgbColor(230, 143, 172);
        public static readonly ArgbColor Color151 = new ArgbColor(223, 255, 0);
        public static readonly ArgbColor Color152 = new ArgbColor(127, 255, 0);
        public static readonly ArgbColor Color153 = new ArgbColor(255, 166, 0);
        public static readonly ArgbColor Color154 = new ArgbColor(222, 49, 99);
        public static readonly ArgbColor Color155 = new ArgbColor(255, 183, 197);
        public static readonly ArgbColor Color156 = new ArgbColor(149, 69, 53);
        /// <summary>
        /// Holds (222, 111, 161), the same as Color654 and Color1232. Color166 is (222, 112, 161),
        /// one higher in Green, so a byte-by-byte comparison treats it as different from these
        /// three.
        /// </summary>
        public static readonly ArgbColor Color157 = new ArgbColor(222, 111, 161);
        public static readonly ArgbColor Color158 = new ArgbColor(168, 81, 110);
        /// <summary>
        /// Red, Green and Blue are all 20. Equal channels make this preset immune to any mix-up in
        /// the order of the three color arguments: every permutation produces the same instance
        /// values.
        /// </summary>
        public static readonly ArgbColor Color159 = new ArgbColor(20, 20, 20);
        public static readonly ArgbColor Color160 = new ArgbColor(54, 81, 148);
        public static readonly ArgbColor Color161 = new ArgbColor(205, 128, 50);
        public static readonly ArgbColor Color162 = new ArgbColor(171, 56, 31);
        public static readonly ArgbColor Color163 = new ArgbColor(208, 219, 97);
        /// <summary>
        /// Holds (204, 153, 0), the same as Color1318.
        /// </summary>
        public static readonly ArgbColor Color164 = new ArgbColor(204, 153, 0);
        public static readonly ArgbColor Color165 = new ArgbColor(243, 112, 66);
        public static readonly ArgbColor Color166 = new ArgbColor(222, 112, 161);
        public static readonly ArgbColor Color167 = new ArgbColor(114, 11, 152);
        public static readonly ArgbColor Color168 = new ArgbColor(205, 7, 30);
        /// <summary>
        /// All three color channels are 204. Like the other equal-channel presets, this value
        /// cannot be corrupted by misordered color arguments, but it can still be confused with the
        /// four-argument constructor if a fourth value is added.
        /// </summary>
        public static readonly ArgbColor Color169 = new ArgbColor(204, 204, 204);
        public static readonly ArgbColor Color170 = new ArgbColor(133, 96, 136);
        public static readonly ArgbColor Color171 = new ArgbColor(226, 229, 222);
        public static readonly ArgbColor Color172 = new ArgbColor(255, 178, 0);
        public static readonly ArgbColor Color173 = new ArgbColor(74, 255, 0);
        public static readonly ArgbColor Color174 = new ArgbColor(63, 0, 15);
        public static readonly ArgbColor Color175 = new ArgbColor(88, 17, 26);
        public static readonly ArgbColor Color176 = new ArgbColor(60, 20, 33);
        public static readonly ArgbColor Color177 = new ArgbColor(123, 63, 0);
        /// <summary>
        /// First of three presets holding (210, 105, 30); Color182 and Color190 repeat it.
        /// </summary>
        public static readonly ArgbColor Color178 = new ArgbColor(210, 105, 30);
        public static readonly ArgbColor Color179 = new ArgbColor(255, 167, 0);
        public static readonly ArgbColor Color180 = new ArgbColor(152, 129, 123);
        /// <summary>
        /// Holds (227, 66, 52), the same as Color1295.
        /// </summary>
        public static readonly ArgbColor Color181 = new ArgbColor(227, 66, 52);
        public static readonly ArgbColor Color182 = new ArgbColor(210, 105, 30);
        public static readonly ArgbColor Color183 = new ArgbColor(205, 96, 126);
        public static readonly ArgbColor Color184 = new ArgbColor(228, 208, 10);
        public static readonly ArgbColor Color185 = new ArgbColor(147, 55, 9);
        public static readonly ArgbColor Color186 = new ArgbColor(159, 169, 31);
        public static readonly ArgbColor Color187 = new ArgbColor(127, 23, 52);
        public static readonly ArgbColor Color188 = new ArgbColor(251, 204, 231);
        public static readonly ArgbColor Color189 = new ArgbColor(0, 71, 171);
        public static readonly ArgbColor Color190 = new ArgbColor(210, 105, 30);
        public static readonly ArgbColor Color191 = new ArgbColor(150, 90, 62);
        public static readonly ArgbColor Color192 = new ArgbColor(111, 78, 55);
        public static readonly ArgbColor Color193 = new ArgbColor(60, 48, 36);
        public static readonly ArgbColor Color194 = new ArgbColor(196, 216, 226);
        public static readonly ArgbColor Color195 = new ArgbColor(255, 255, 204);
        /// <summary>
        /// Holds (248, 131, 121), also the value of Color207 and Color1220. All three are separate
        /// objects.
        /// </summary>
        public static readonly ArgbColor Color196 = new ArgbColor(248, 131, 121);
        public static readonly ArgbColor Color197 = new ArgbColor(0, 46, 99);
        /// <summary>
        /// Same bytes as Color479 (140, 146, 172).
        /// </summary>
        public static readonly ArgbColor Color198 = new ArgbColor(140, 146, 172);
        public static readonly ArgbColor Color199 = new ArgbColor(238, 224, 177);
        public static readonly ArgbColor Color200 = new ArgbColor(184, 115, 51);
        public static readonly ArgbColor Color201 = new ArgbColor(218, 138, 103);
        public static readonly ArgbColor Color202 = new ArgbColor(173, 111, 105);
        public static readonly ArgbColor Color203 = new ArgbColor(203, 109, 81);
        public static readonly ArgbColor Color204 = new ArgbColor(153, 102, 102);
        public static readonly ArgbColor Color205 = new ArgbColor(255, 56, 0);
        public static readonly ArgbColor Color206 = new ArgbColor(255, 127, 80);
        public static readonly ArgbColor Color207 = new ArgbColor(248, 131, 121);
        public static readonly ArgbColor Color208 = new ArgbColor(255, 64, 64);
        public static readonly ArgbColor Color209 = new ArgbColor(253, 124, 110);
        public static readonly ArgbColor Color210 = new ArgbColor(137, 63, 69);
        public static readonly ArgbColor Color211 = new ArgbColor(251, 236, 93);
        /// <summary>
        /// Holds (179, 27, 27), repeating Color121.
        /// </summary>
        public static readonly ArgbColor Color212 = new ArgbColor(179, 27, 27);
        public static readonly ArgbColor Color213 = new ArgbColor(100, 149, 237);
        public static readonly ArgbColor Color214 = new ArgbColor(147, 204, 234);
        public static readonly ArgbColor Color215 = new ArgbColor(255, 248, 220);
        public static readonly ArgbColor Color216 = new ArgbColor(46, 45, 136);
        public static readonly ArgbColor Color217 = new ArgbColor(255, 248, 231);
        public static readonly ArgbColor Color218 = new ArgbColor(129, 97, 60);
        public static readonly ArgbColor Color219 = new ArgbColor(255, 188, 217);
        public static readonly ArgbColor Color220 = new ArgbColor(255, 253, 208);
        public static readonly ArgbColor Color221 = new ArgbColor(220, 20, 60);
        public static readonly ArgbColor Color222 = new ArgbColor(190, 0, 50);
        /// <summary>
        /// First of four presets holding (153, 0, 0); Color856, Color1197 and Color1285 repeat it.
        /// Only Red is non-zero, so a red/blue swap would turn it into (0, 0, 153).
        /// </summary>
        public static readonly ArgbColor Color223 = new ArgbColor(153, 0, 0);
        public static readonly ArgbColor Color224 = new ArgbColor(167, 216, 222);
        public static readonly ArgbColor Color225 = new ArgbColor(104, 160, 176);
        /// <summary>
        /// All three channels are 245, the same as Color1353. Adding 11 to any channel in int gives
        /// 256, one past the byte maximum, which wraps to 0 if cast back unchecked.
        /// </summary>
        public static readonly ArgbColor Color226 = new ArgbColor(245, 245, 245);
        /// <summary>
        /// Green and Blue are both at 255 and Red is 0. Color374 and Color1182 hold the same
        /// triple, giving three separate instances with identical bytes.
        /// </summary>
        public static readonly ArgbColor Color227 = new ArgbColor(0, 255, 255);
        public static readonly ArgbColor Color228 = new ArgbColor(78, 130, 180);
        public static readonly ArgbColor Color229 = new ArgbColor(70, 130, 191);
        public static readonly ArgbColor Color230 = new ArgbColor(40, 88, 156);
        public static readonly ArgbColor Color231 = new ArgbColor(24, 139, 194);
        public static readonly ArgbColor Color232 = new ArgbColor(0, 183, 235);
        public static readonly ArgbColor Color233 = new ArgbColor(88, 66, 124);
        /// <summary>
        /// Holds (255, 211, 0), the same bytes as Color1374.
        /// </summary>
        public static readonly ArgbColor Color234 = new ArgbColor(255, 211, 0);
        public static readonly ArgbColor Color235 = new ArgbColor(245, 111, 161);
        public static readonly ArgbColor Color236 = new ArgbColor(255, 255, 49);
        public static readonly ArgbColor Color237 = new ArgbColor(240, 225, 48);
        public static readonly ArgbColor Color238 = new ArgbColor(253, 219, 109);
        public static readonly ArgbColor Color239 = new ArgbColor(0, 0, 139);
        public static readonly ArgbColor Color240 = new ArgbColor(102, 102, 153);
        public static readonly ArgbColor Color241 = new ArgbColor(128, 74, 0);
        public static readonly ArgbColor Color242 = new ArgbColor(81, 65, 0);
        public static readonly ArgbColor Color243 = new ArgbColor(101, 67, 33);
        public static readonly ArgbColor Color244 = new ArgbColor(136, 101, 78);
        public static readonly ArgbColor Color245 = new ArgbColor(93, 57, 84);
        public static readonly ArgbColor Color246 = new ArgbColor(164, 0, 0);
        public static readonly ArgbColor Color247 = new ArgbColor(8, 69, 126);
        /// <summary>
        /// All channels are 51, which is 255 / 5 exactly. Multiplying a channel in int before
        /// dividing keeps precision: 51 * 3 / 5 gives 30, while 51 / 5 * 3 gives 30 too only
        /// because 51 / 5 truncates to 10.
        /// </summary>
        public static readonly ArgbColor Color248 = new ArgbColor(51, 51, 51);
        public static readonly ArgbColor Color249 = new ArgbColor(152, 105, 96);
        public static readonly ArgbColor Color250 = new ArgbColor(73, 2, 6);
        public static readonly ArgbColor Color251 = new ArgbColor(60, 19, 33);
        public static readonly ArgbColor Color252 = new ArgbColor(38, 66, 139);
        public static readonly ArgbColor Color253 = new ArgbColor(205, 91, 69);
        public static readonly ArgbColor Color254 = new ArgbColor(0, 139, 139);
        /// <summary>
        /// Holds (83, 104, 120), the same as Color905. Color88 is (83, 104, 114), equal in Red and
        /// Green but 6 lower in Blue, so it is a different value.
        /// </summary>
        public static readonly ArgbColor Color255 = new ArgbColor(83, 104, 120);
        public static readonly ArgbColor Color256 = new ArgbColor(170, 108, 57);
        public static readonly ArgbColor Color257 = new ArgbColor(184, 134, 11);
        /// <summary>
        /// This field and the one on the next line both hold (169, 169, 169), and Color273 holds it
        /// a third time. Each initializer allocates its own object.
        /// </summary>
        public static readonly ArgbColor Color258 = new ArgbColor(169, 169, 169);
        public static readonly ArgbColor Color259 = new ArgbColor(169, 169, 169);
        public static readonly ArgbColor Color260 = new ArgbColor(1, 50, 32);
        public static readonly ArgbColor Color261 = new ArgbColor(0, 100, 0);
        public static readonly ArgbColor Color262 = new ArgbColor(31, 38, 42);
        public static readonly ArgbColor Color263 = new ArgbColor(0, 65, 106);
        public static readonly ArgbColor Color264 = new ArgbColor(0, 20, 126);
        public static readonly ArgbColor Color265 = new ArgbColor(26, 36, 33);
        public static readonly ArgbColor Color266 = new ArgbColor(189, 183, 107);
        /// <summary>
        /// Holds (72, 60, 50), repeated by Color300 and Color1217.
        /// </summary>
        public static readonly ArgbColor Color267 = new ArgbColor(72, 60, 50);
        public static readonly ArgbColor Color268 = new ArgbColor(115, 79, 150);
        public static readonly ArgbColor Color269 = new ArgbColor(139, 190, 27);
        public static readonly ArgbColor Color270 = new ArgbColor(83, 75, 79);
        public static readonly ArgbColor Color271 = new ArgbColor(84, 61, 55);
        public static readonly ArgbColor Color272 = new ArgbColor(139, 0, 139);
        public static readonly ArgbColor Color273 = new ArgbColor(169, 169, 169);
        public static readonly ArgbColor Color274 = new ArgbColor(0, 51, 102);
        public static readonly ArgbColor Color275 = new ArgbColor(74, 93, 35);
        /// <summary>
        /// Same bytes as Color338 (85, 107, 47).
        /// </summary>
        public static readonly ArgbColor Color276 = new ArgbColor(85, 107, 47);
        public static readonly ArgbColor Color277 = new ArgbColor(255, 140, 0);
        public static readonly ArgbColor Color278 = new ArgbColor(153, 50, 204);
        public static readonly ArgbColor Color279 = new ArgbColor(119, 158, 203);
        public static readonly ArgbColor Color280 = new ArgbColor(3, 192, 60);
        public static readonly ArgbColor Color281 = new ArgbColor(150, 111, 214);
        public static readonly ArgbColor Color282 = new ArgbColor(194, 59, 34);
        public static readonly ArgbColor Color283 = new ArgbColor(231, 84, 128);
        /// <summary>
        /// Holds (0, 51, 153), matching Color1158.
        /// </summary>
        public static readonly ArgbColor Color284 = new ArgbColor(0, 51, 153);
        public static readonly ArgbColor Color285 = new ArgbColor(79, 58, 60);
        public static readonly ArgbColor Color286 = new ArgbColor(48, 25, 52);
        public static readonly ArgbColor Color287 = new ArgbColor(135, 38, 87);
        public static readonly ArgbColor Color288 = new ArgbColor(139, 0, 0);
        public static readonly ArgbColor Color289 = new ArgbColor(233, 150, 122);
        public static readonly ArgbColor Color290 = new ArgbColor(86, 3, 25);
        public static readonly ArgbColor Color291 = new ArgbColor(143, 188, 143);
        public static readonly ArgbColor Color292 = new ArgbColor(60, 20, 20);
        public static readonly ArgbColor Color293 = new ArgbColor(113, 112, 110);
        public static readonly ArgbColor Color294 = new ArgbColor(140, 190, 214);
        public static readonly ArgbColor Color295 = new ArgbColor(72, 61, 139);
        public static readonly ArgbColor Color296 = new ArgbColor(47, 79, 79);
        public static readonly ArgbColor Color297 = new ArgbColor(23, 114, 69);
        public static readonly ArgbColor Color298 = new ArgbColor(145, 129, 81);
        public static readonly ArgbColor Color299 = new ArgbColor(255, 168, 18);
        public static readonly ArgbColor Color300 = new ArgbColor(72, 60, 50);
        public static readonly ArgbColor Color301 = new ArgbColor(204, 78, 92);
        public static readonly ArgbColor Color302 = new ArgbColor(0, 206, 209);
        public static readonly ArgbColor Color303 = new ArgbColor(209, 190, 168);
        public static readonly ArgbColor Color304 = new ArgbColor(148, 0, 211);
        public static readonly ArgbColor Color305 = new ArgbColor(155, 135, 12);
        public static readonly ArgbColor Color306 = new ArgbColor(0, 112, 60);
        /// <summary>
        /// All three channels are 85, one third of 255. Scaling a channel in int keeps it exact
        /// here: 85 * 3 is 255, which still fits a byte.
        /// </summary>
        public static readonly ArgbColor Color307 = new ArgbColor(85, 85, 85);
        public static readonly ArgbColor Color308 = new ArgbColor(215, 10, 83);
        public static readonly ArgbColor Color309 = new ArgbColor(156, 138, 164);
        public static readonly ArgbColor Color310 = new ArgbColor(64, 130, 109);
        public static readonly ArgbColor Color311 = new ArgbColor(169, 32, 62);
        public static readonly ArgbColor Color312 = new ArgbColor(239, 48, 56);
        public static readonly ArgbColor Color313 = new ArgbColor(233, 105, 44);
        public static readonly ArgbColor Color314 = new ArgbColor(218, 50, 135);
        /// <summary>
        /// Holds (250, 214, 165), shared with Color1206 and Color1256.
        /// </summary>
        public static readonly ArgbColor Color315 = new ArgbColor(250, 214, 165);
        public static readonly ArgbColor Color316 = new ArgbColor(185, 78, 72);
        public static readonly ArgbColor Color317 = new ArgbColor(112, 66, 65);
        public static readonly ArgbColor Color318 = new ArgbColor(155, 53, 27);
        public static readonly ArgbColor Color319 = new ArgbColor(193, 84, 193);
        public static readonly ArgbColor Color320 = new ArgbColor(5, 102, 8);
        public static readonly ArgbColor Color321 = new ArgbColor(14, 124, 97);
        public static readonly ArgbColor Color322 = new ArgbColor(0, 75, 73);
        public static readonly ArgbColor Color323 = new ArgbColor(51, 51, 102);
        public static readonly ArgbColor Color324 = new ArgbColor(245, 199, 26);
        public static readonly ArgbColor Color325 = new ArgbColor(153, 85, 187);
        public static readonly ArgbColor Color326 = new ArgbColor(204, 0, 204);
        public static readonly ArgbColor Color327 = new ArgbColor(130, 0, 0);
        /// <summary>
        /// Same channel values as Color433 (212, 115, 212). Red equals Blue, so a red/blue argument
        /// swap would not change this preset.
        /// </summary>
        public static readonly ArgbColor Color328 = new ArgbColor(212, 115, 212);
        public static readonly ArgbColor Color329 = new ArgbColor(53, 94, 59);
        public static readonly ArgbColor Color330 = new ArgbColor(255, 203, 164);
        /// <summary>
        /// Holds (255, 20, 147), the same bytes as Color421.
        /// </summary>
        public static readonly ArgbColor Color331 = new ArgbColor(255, 20, 147);
        public static readonly ArgbColor Color332 = new ArgbColor(169, 92, 104);
        public static readonly ArgbColor Color333 = new ArgbColor(133, 1, 1);
        public static readonly ArgbColor Color334 = new ArgbColor(132, 63, 91);
        public static readonly ArgbColor Color335 = new ArgbColor(255, 153, 51);
        public static readonly ArgbColor Color336 = new ArgbColor(0, 191, 255);
        public static readonly ArgbColor Color337 = new ArgbColor(74, 100, 108);
        public static readonly ArgbColor Color338 = new ArgbColor(85, 107, 47);
        public static readonly ArgbColor Color339 = new ArgbColor(126, 94, 96);
        public static readonly ArgbColor Color340 = new ArgbColor(102, 66, 77);
        public static readonly ArgbColor Color341 = new ArgbColor(51, 0, 102);
        public static readonly ArgbColor Color342 = new ArgbColor(186, 135, 89);
        public static readonly ArgbColor Color343 = new ArgbColor(21, 96, 189);
        public static readonly ArgbColor Color344 = new ArgbColor(34, 67, 182);
        public static readonly ArgbColor Color345 = new ArgbColor(102, 153, 153);
        public static readonly ArgbColor Color346 = new ArgbColor(193, 154, 107);
        public static readonly ArgbColor Color347 = new ArgbColor(237, 201, 175);
        public static readonly ArgbColor Color348 = new ArgbColor(234, 60, 83);
        public static readonly ArgbColor Color349 = new ArgbColor(185, 242, 255);
        /// <summary>
        /// All channels are 105.
        /// </summary>
        public static readonly ArgbColor Color350 = new ArgbColor(105, 105, 105);
        public static readonly ArgbColor Color351 = new ArgbColor(197, 49, 81);
        public static readonly ArgbColor Color352 = new ArgbColor(155, 118, 83);
        public static readonly ArgbColor Color353 = new ArgbColor(181, 101, 30);
        public static readonly ArgbColor Color354 = new ArgbColor(232, 228, 201);
        public static readonly ArgbColor Color355 = new ArgbColor(30, 144, 255);
        public static readonly ArgbColor Color356 = new ArgbColor(254, 246, 91);
        public static readonly ArgbColor Color357 = new ArgbColor(215, 24, 104);
        public static readonly ArgbColor Color358 = new ArgbColor(133, 187, 101);
        public static readonly ArgbColor Color359 = new ArgbColor(130, 142, 132);
        /// <summary>
        /// First of four presets holding (150, 113, 23); Color778, Color1104 and Color1108 repeat
        /// it.
        /// </summary>
        public static readonly ArgbColor Color360 = new ArgbColor(150, 113, 23);
        public static readonly ArgbColor Color361 = new ArgbColor(0, 0, 156);
        public static readonly ArgbColor Color362 = new ArgbColor(229, 204, 201);
        public static readonly ArgbColor Color363 = new ArgbColor(239, 223, 187);
        public static readonly ArgbColor Color364 = new ArgbColor(225, 169, 95);
        public static readonly ArgbColor Color365 = new ArgbColor(85, 93, 80);
        public static readonly ArgbColor Color366 = new ArgbColor(194, 178, 128);
        public static readonly ArgbColor Color367 = new ArgbColor(27, 27, 27);
        public static readonly ArgbColor Color368 = new ArgbColor(97, 64, 81);
        public static readonly ArgbColor Color369 = new ArgbColor(240, 234, 214);
        public static readonly ArgbColor Color370 = new ArgbColor(16, 52, 166);
        public static readonly ArgbColor Color371 = new ArgbColor(125, 249, 255);
        public static readonly ArgbColor Color372 = new ArgbColor(181, 98, 87);
        public static readonly ArgbColor Color373 = new ArgbColor(255, 0, 63);
        public static readonly ArgbColor Color374 = new ArgbColor(0, 255, 255);
        /// <summary>
        /// Only Green is non-zero and it sits at 255. Color480 and Color648 hold the same bytes.
        /// Red and Blue are equal at 0, so swapping them leaves the value unchanged.
        /// </summary>
        public static readonly ArgbColor Color375 = new ArgbColor(0, 255, 0);
        public static readonly ArgbColor Color376 = new ArgbColor(111, 0, 255);
        public static readonly ArgbColor Color377 = new ArgbColor(244, 187, 255);
        public static readonly ArgbColor Color378 = new ArgbColor(204, 255, 0);
        public static readonly ArgbColor Color379 = new ArgbColor(255, 53, 3);
        public static readonly ArgbColor Color380 = new ArgbColor(246, 38, 129);
        public static readonly ArgbColor Color381 = new ArgbColor(191, 0, 255);
        public static readonly ArgbColor Color382 = new ArgbColor(230, 0, 0);
        /// <summary>
        /// Holds (63, 0, 255), the same as Color1270.
        /// </summary>
        public static readonly ArgbColor Color383 = new ArgbColor(63, 0, 255);
        /// <summary>
        /// Holds (143, 0, 255), the same as Color1305.
        /// </summary>
        public static readonly ArgbColor Color384 = new ArgbColor(143, 0, 255);
        public static readonly ArgbColor Color385 = new ArgbColor(255, 255, 51);
        public static readonly ArgbColor Color386 = new ArgbColor(80, 200, 120);
        public static readonly ArgbColor Color387 = new ArgbColor(4, 99, 7);
        public static readonly ArgbColor Color388 = new ArgbColor(108, 48, 130);
        /// <summary>
        /// Same bytes as Color73 (27, 77, 62).
        /// </summary>
        public static readonly ArgbColor Color389 = new ArgbColor(27, 77, 62);
        public static readonly ArgbColor Color390 = new ArgbColor(180, 131, 149);
        public static readonly ArgbColor Color391 = new ArgbColor(171, 75, 82);
        public static readonly ArgbColor Color392 = new ArgbColor(204, 71, 75);
        public static readonly ArgbColor Color393 = new ArgbColor(86, 60, 92);
        public static readonly ArgbColor Color394 = new ArgbColor(150, 200, 162);
        public static readonly ArgbColor Color395 = new ArgbColor(68, 215, 168);
        public static readonly ArgbColor Color396 = new ArgbColor(193, 154, 107);
        public static readonly ArgbColor Color397 = new ArgbColor(128, 24, 24);
        public static readonly ArgbColor Color398 = new ArgbColor(181, 51, 137);
        public static readonly ArgbColor Color399 = new ArgbColor(222, 82, 133);
        /// <summary>
        /// Holds (244, 0, 161), repeated by Color511.
        /// </summary>
        public static readonly ArgbColor Color400 = new ArgbColor(244, 0, 161);
        public static readonly ArgbColor Color401 = new ArgbColor(229, 170, 112);
        public static readonly ArgbColor Color402 = new ArgbColor(77, 93, 83);
        public static readonly ArgbColor Color403 = new ArgbColor(253, 213, 177);
        public static readonly ArgbColor Color404 = new ArgbColor(79, 121, 66);
        public static readonly ArgbColor Color405 = new ArgbColor(255, 40, 0);
        public static readonly ArgbColor Color406 = new ArgbColor(108, 84, 30);
        public static readonly ArgbColor Color407 = new ArgbColor(255, 84, 112);
        public static readonly ArgbColor Color408 = new ArgbColor(178, 34, 34);
        public static readonly ArgbColor Color409 = new ArgbColor(206, 32, 41);
        public static readonly ArgbColor Color410 = new ArgbColor(233, 92, 75);
        public static readonly ArgbColor Color411 = new ArgbColor(226, 88, 34);
        public static readonly ArgbColor Color412 = new ArgbColor(252, 142, 172);
        public static readonly ArgbColor Color413 = new ArgbColor(107, 68, 35);
        public static readonly ArgbColor Color414 = new ArgbColor(247, 233, 142);
        public static readonly ArgbColor Color415 = new ArgbColor(238, 220, 130);
        public static readonly ArgbColor Color416 = new ArgbColor(255, 233, 209);
        public static readonly ArgbColor Color417 = new ArgbColor(162, 0, 109);
        public static readonly ArgbColor Color418 = new ArgbColor(255, 250, 240);
        public static readonly ArgbColor Color419 = new ArgbColor(21, 244, 238);
        public static readonly ArgbColor Color420 = new ArgbColor(255, 191, 0);
        public static readonly ArgbColor Color421 = new ArgbColor(255, 20, 147);
        public static readonly ArgbColor Color422 = new ArgbColor(204, 255, 0);
        public static readonly ArgbColor Color423 = new ArgbColor(255, 0, 79);
        public static readonly ArgbColor Color424 = new ArgbColor(95, 167, 119);
        /// <summary>
        /// Holds (1, 68, 33), the same as Color1280.
        /// </summary>
        public static readonly ArgbColor Color425 = new ArgbColor(1, 68, 33);
        public static readonly ArgbColor Color426 = new ArgbColor(34, 139, 34);
        public static readonly ArgbColor Color427 = new ArgbColor(166, 123, 91);
        public static readonly ArgbColor Color428 = new ArgbColor(133, 109, 77);
        public static readonly ArgbColor Color429 = new ArgbColor(0, 114, 187);
        public static readonly ArgbColor Color430 = new ArgbColor(253, 63, 146);
        public static readonly ArgbColor Color431 = new ArgbColor(134, 96, 142);
        public static readonly ArgbColor Color432 = new ArgbColor(158, 253, 56);
        public static readonly ArgbColor Color433 = new ArgbColor(212, 115, 212);
        public static readonly ArgbColor Color434 = new ArgbColor(253, 108, 158);
        public static readonly ArgbColor Color435 = new ArgbColor(129, 20, 83);
        public static readonly ArgbColor Color436 = new ArgbColor(78, 22, 9);
        public static readonly ArgbColor Color437 = new ArgbColor(199, 44, 72);
        public static readonly ArgbColor Color438 = new ArgbColor(246, 74, 138);
        public static readonly ArgbColor Color439 = new ArgbColor(119, 181, 254);
        public static readonly ArgbColor Color440 = new ArgbColor(136, 6, 206);
        public static readonly ArgbColor Color441 = new ArgbColor(172, 30, 68);
        public static readonly ArgbColor Color442 = new ArgbColor(166, 231, 255);
        public static readonly ArgbColor Color443 = new ArgbColor(233, 54, 167);
        /// <summary>
        /// Red and Blue are both 255 with Green at 0, and Color668 holds the same triple. Red
        /// equals Blue, so a red/blue argument swap cannot change it.
        /// </summary>
        public static readonly ArgbColor Color444 = new ArgbColor(255, 0, 255);
        public static readonly ArgbColor Color445 = new ArgbColor(193, 84, 193);
        public static readonly ArgbColor Color446 = new ArgbColor(255, 119, 255);
        public static readonly ArgbColor Color447 = new ArgbColor(204, 57, 123);
        public static readonly ArgbColor Color448 = new ArgbColor(199, 67, 117);
        public static readonly ArgbColor Color449 = new ArgbColor(228, 132, 0);
        public static readonly ArgbColor Color450 = new ArgbColor(204, 102, 102);
        /// <summary>
        /// All channels are 220.
        /// </summary>
        public static readonly ArgbColor Color451 = new ArgbColor(220, 220, 220);
        public static readonly ArgbColor Color452 = new ArgbColor(228, 155, 15);
        public static readonly ArgbColor Color453 = new ArgbColor(153, 102, 0);
        public static readonly ArgbColor Color454 = new ArgbColor(115, 54, 53);
        public static readonly ArgbColor Color455 = new ArgbColor(255, 223, 70);
        public static readonly ArgbColor Color456 = new ArgbColor(0, 127, 102);
        public static readonly ArgbColor Color457 = new ArgbColor(248, 248, 255);
        public static readonly ArgbColor Color458 = new ArgbColor(176, 92, 82);
        public static readonly ArgbColor Color459 = new ArgbColor(254, 90, 29);
        public static readonly ArgbColor Color460 = new ArgbColor(96, 130, 182);
        public static readonly ArgbColor Color461 = new ArgbColor(171, 146, 179);
        public static readonly ArgbColor Color462 = new ArgbColor(0, 171, 102);
        public static readonly ArgbColor Color463 = new ArgbColor(165, 124, 0);
        public static readonly ArgbColor Color464 = new ArgbColor(212, 175, 55);
        public static readonly ArgbColor Color465 = new ArgbColor(255, 215, 0);
        public static readonly ArgbColor Color466 = new ArgbColor(230, 190, 138);
        public static readonly ArgbColor Color467 = new ArgbColor(133, 117, 78);
        public static readonly ArgbColor Color468 = new ArgbColor(189, 155, 22);
        public static readonly ArgbColor Color469 = new ArgbColor(153, 101, 21);
        public static readonly ArgbColor Color470 = new ArgbColor(252, 194, 0);
        public static readonly ArgbColor Color471 = new ArgbColor(255, 223, 0);
        public static readonly ArgbColor Color472 = new ArgbColor(218, 165, 32);
        /// <summary>
        /// All channels are 103.
        /// </summary>
        public static readonly ArgbColor Color473 = new ArgbColor(103, 103, 103);
        public static readonly ArgbColor Color474 = new ArgbColor(168, 228, 160);
        public static readonly ArgbColor Color475 = new ArgbColor(111, 45, 168);
        /// <summary>
        /// All channels are 128, the midpoint of the 0 to 256 range, and Color1243 holds the same
        /// bytes. Averaging the three in int gives exactly 128: (128 + 128 + 128) / 3 = 384 / 3.
        /// </summary>
        public static readonly ArgbColor Color476 = new ArgbColor(128, 128, 128);
        /// <summary>
        /// All channels are 190.
        /// </summary>
        public static readonly ArgbColor Color477 = new ArgbColor(190, 190, 190);
        public static readonly ArgbColor Color478 = new ArgbColor(70, 89, 69);
        public static readonly ArgbColor Color479 = new ArgbColor(140, 146, 172);
        public static readonly ArgbColor Color480 = new ArgbColor(0, 255, 0);
        public static readonly ArgbColor Color481 = new ArgbColor(28, 172, 120);
        /// <summary>
        /// Only Green is set, at 128, the same as Color816.
        /// </summary>
        public static readonly ArgbColor Color482 = new ArgbColor(0, 128, 0);
        public static readonly ArgbColor Color483 = new ArgbColor(0, 168, 119);
        public static readonly ArgbColor Color484 = new ArgbColor(0, 159, 107);
        public static readonly ArgbColor Color485 = new ArgbColor(0, 173, 67);
        public static readonly ArgbColor Color486 = new ArgbColor(0, 165, 80);
        public static readonly ArgbColor Color487 = new ArgbColor(102, 176, 50);
        public static readonly ArgbColor Color488 = new ArgbColor(17, 100, 180);
        public static readonly ArgbColor Color489 = new ArgbColor(0, 153, 102);
        public static readonly ArgbColor Color490 = new ArgbColor(167, 244, 50);
        public static readonly ArgbColor Color491 = new ArgbColor(110, 174, 161);
        public static readonly ArgbColor Color492 = new ArgbColor(173, 255, 47);
        public static readonly ArgbColor Color493 = new ArgbColor(169, 154, 134);
        public static readonly ArgbColor Color494 = new ArgbColor(0, 255, 127);
        public static readonly ArgbColor Color495 = new ArgbColor(42, 52, 57);
        public static readonly ArgbColor Color496 = new ArgbColor(102, 56, 84);
        public static readonly ArgbColor Color497 = new ArgbColor(235, 97, 35);
        public static readonly ArgbColor Color498 = new ArgbColor(68, 108, 207);
        public static readonly ArgbColor Color499 = new ArgbColor(82, 24, 250);
        public static readonly ArgbColor Color500 = new ArgbColor(233, 214, 107);
        public static readonly ArgbColor Color501 = new ArgbColor(63, 255, 0);
        public static readonly ArgbColor Color502 = new ArgbColor(70, 203, 24);
        public static readonly ArgbColor Color503 = new ArgbColor(201, 0, 22);
        public static readonly ArgbColor Color504 = new ArgbColor(218, 145, 0);
        /// <summary>
        /// Red and Green are 128 and Blue is 0, the same bytes as Color827.
        /// </summary>
        public static readonly ArgbColor Color505 = new ArgbColor(128, 128, 0);
        public static readonly ArgbColor Color506 = new ArgbColor(255, 122, 0);
        public static readonly ArgbColor Color507 = new ArgbColor(150, 0, 24);
        public static readonly ArgbColor Color508 = new ArgbColor(223, 115, 255);
        public static readonly ArgbColor Color509 = new ArgbColor(170, 152, 169);
        public static readonly ArgbColor Color510 = new ArgbColor(170, 0, 187);
        public static readonly ArgbColor Color511 = new ArgbColor(244, 0, 161);
        public static readonly ArgbColor Color512 = new ArgbColor(240, 255, 240);
        public static readonly ArgbColor Color513 = new ArgbColor(0, 109, 176);
        public static readonly ArgbColor Color514 = new ArgbColor(73, 121, 107);
        public static readonly ArgbColor Color515 = new ArgbColor(255, 29, 206);
        public static readonly ArgbColor Color516 = new ArgbColor(255, 105, 180);
        public static readonly ArgbColor Color517 = new ArgbColor(53, 94, 59);
        public static readonly ArgbColor Color518 = new ArgbColor(113, 166, 210);
        public static readonly ArgbColor Color519 = new ArgbColor(252, 247, 94);
        public static readonly ArgbColor Color520 = new ArgbColor(113, 188, 120);
        public static readonly ArgbColor Color521 = new ArgbColor(49, 145, 119);
        public static readonly ArgbColor Color522 = new ArgbColor(96, 47, 107);
        public static readonly ArgbColor Color523 = new ArgbColor(0, 35, 149);
        public static readonly ArgbColor Color524 = new ArgbColor(102, 2, 60);
        public static readonly ArgbColor Color525 = new ArgbColor(237, 41, 57);
        public static readonly ArgbColor Color526 = new ArgbColor(178, 236, 93);
        public static readonly ArgbColor Color527 = new ArgbColor(76, 81, 109);
        public static readonly ArgbColor Color528 = new ArgbColor(19, 136, 8);
        public static readonly ArgbColor Color529 = new ArgbColor(205, 92, 92);
        public static readonly ArgbColor Color530 = new ArgbColor(227, 168, 87);
        public static readonly ArgbColor Color531 = new ArgbColor(75, 0, 130);
        public static readonly ArgbColor Color532 = new ArgbColor(9, 31, 146);
        public static readonly ArgbColor Color533 = new ArgbColor(35, 48, 103);
        /// <summary>
        /// Same bytes as Color531 (75, 0, 130), declared three fields earlier.
        /// </summary>
        public static readonly ArgbColor Color534 = new ArgbColor(75, 0, 130);
        public static readonly ArgbColor Color535 = new ArgbColor(255, 73, 108);
        public static readonly ArgbColor Color536 = new ArgbColor(54, 12, 204);
        public static readonly ArgbColor Color537 = new ArgbColor(0, 47, 167);
        public static readonly ArgbColor Color538 = new ArgbColor(255, 79, 0);
        public static readonly ArgbColor Color539 = new ArgbColor(186, 22, 12);
        public static readonly ArgbColor Color540 = new ArgbColor(192, 54, 44);
        public static readonly ArgbColor Color541 = new ArgbColor(90, 79, 207);
        public static readonly ArgbColor Color542 = new ArgbColor(179, 68, 108);
        public static readonly ArgbColor Color543 = new ArgbColor(244, 240, 236);
        public static readonly ArgbColor Color544 = new ArgbColor(0, 144, 0);
        public static readonly ArgbColor Color545 = new ArgbColor(178, 255, 255);
        public static readonly ArgbColor Color546 = new ArgbColor(255, 255, 240);
        public static readonly ArgbColor Color547 = new ArgbColor(61, 50, 93);
        public static readonly ArgbColor Color548 = new ArgbColor(65, 54, 40);
        public static readonly ArgbColor Color549 = new ArgbColor(0, 168, 107);
        public static readonly ArgbColor Color550 = new ArgbColor(157, 41, 51);
        public static readonly ArgbColor Color551 = new ArgbColor(38, 67, 72);
        public static readonly ArgbColor Color552 = new ArgbColor(47, 117, 50);
        public static readonly ArgbColor Color553 = new ArgbColor(91, 50, 86);
        public static readonly ArgbColor Color554 = new ArgbColor(248, 222, 126);
        public static readonly ArgbColor Color555 = new ArgbColor(215, 59, 62);
        public static readonly ArgbColor Color556 = new ArgbColor(222, 143, 78);
        public static readonly ArgbColor Color557 = new ArgbColor(165, 11, 94);
        public static readonly ArgbColor Color558 = new ArgbColor(218, 97, 78);
        public static readonly ArgbColor Color559 = new ArgbColor(68, 121, 142);
        /// <summary>
        /// All channels are 52.
        /// </summary>
        public static readonly ArgbColor Color560 = new ArgbColor(52, 52, 52);
        public static readonly ArgbColor Color561 = new ArgbColor(187, 208, 201);
        public static readonly ArgbColor Color562 = new ArgbColor(244, 202, 22);
        public static readonly ArgbColor Color563 = new ArgbColor(138, 185, 241);
        public static readonly ArgbColor Color564 = new ArgbColor(189, 218, 87);
        public static readonly ArgbColor Color565 = new ArgbColor(41, 171, 135);
        public static readonly ArgbColor Color566 = new ArgbColor(76, 187, 23);
        public static readonly ArgbColor Color567 = new ArgbColor(124, 28, 5);
        public static readonly ArgbColor Color568 = new ArgbColor(58, 176, 158);
        public static readonly ArgbColor Color569 = new ArgbColor(232, 244, 140);
        public static readonly ArgbColor Color570 = new ArgbColor(195, 176, 145);
        public static readonly ArgbColor Color571 = new ArgbColor(240, 230, 140);
        public static readonly ArgbColor Color572 = new ArgbColor(142, 229, 63);
        public static readonly ArgbColor Color573 = new ArgbColor(136, 45, 23);
        public static readonly ArgbColor Color574 = new ArgbColor(231, 159, 196);
        public static readonly ArgbColor Color575 = new ArgbColor(107, 68, 35);
        public static readonly ArgbColor Color576 = new ArgbColor(53, 66, 48);
        public static readonly ArgbColor Color577 = new ArgbColor(81, 40, 136);
        public static readonly ArgbColor Color578 = new ArgbColor(232, 0, 13);
        public static readonly ArgbColor Color579 = new ArgbColor(8, 120, 48);
        public static readonly ArgbColor Color580 = new ArgbColor(214, 202, 221);
        public static readonly ArgbColor Color581 = new ArgbColor(38, 97, 156);
        public static readonly ArgbColor Color582 = new ArgbColor(255, 255, 102);
        public static readonly ArgbColor Color583 = new ArgbColor(169, 186, 157);
        public static readonly ArgbColor Color584 = new ArgbColor(207, 16, 32);
        public static readonly ArgbColor Color585 = new ArgbColor(181, 126, 220);
        /// <summary>
        /// Holds (230, 230, 250), repeated by Color592. Red equals Green here, so only a mistake
        /// involving Blue would change the value.
        /// </summary>
        public static readonly ArgbColor Color586 = new ArgbColor(230, 230, 250);
        public static readonly ArgbColor Color587 = new ArgbColor(204, 204, 255);
        public static readonly ArgbColor Color588 = new ArgbColor(255, 240, 245);
        public static readonly ArgbColor Color589 = new ArgbColor(196, 195, 208);
        public static readonly ArgbColor Color590 = new ArgbColor(148, 87, 235);
        /// <summary>
        /// Holds (238, 130, 238), the same bytes as Color1309.
        /// </summary>
        public static readonly ArgbColor Color591 = new ArgbColor(238, 130, 238);
        public static readonly ArgbColor Color592 = new ArgbColor(230, 230, 250);
        public static readonly ArgbColor Color593 = new ArgbColor(251, 174, 210);
        public static readonly ArgbColor Color594 = new ArgbColor(150, 123, 182);
        public static readonly ArgbColor Color595 = new ArgbColor(251, 160, 227);
        public static readonly ArgbColor Color596 = new ArgbColor(124, 252, 0);
        public static readonly ArgbColor Color597 = new ArgbColor(255, 247, 0);
        public static readonly ArgbColor Color598 = new ArgbColor(255, 250, 205);
        public static readonly ArgbColor Color599 = new ArgbColor(204, 160, 29);
        public static readonly ArgbColor Color600 = new ArgbColor(253, 255, 0);
        public static readonly ArgbColor Color601 = new ArgbColor(246, 234, 190);
        public static readonly ArgbColor Color602 = new ArgbColor(255, 244, 79);
        public static readonly ArgbColor Color603 = new ArgbColor(255, 255, 159);
        public static readonly ArgbColor Color604 = new ArgbColor(186, 147, 216);
        public static readonly ArgbColor Color605 = new ArgbColor(84, 90, 167);
        public static readonly ArgbColor Color606 = new ArgbColor(26, 17, 16);
        public static readonly ArgbColor Color607 = new ArgbColor(253, 213, 177);
        public static readonly ArgbColor Color608 = new ArgbColor(173, 216, 230);
        public static readonly ArgbColor Color609 = new ArgbColor(181, 101, 29);
        public static readonly ArgbColor Color610 = new ArgbColor(230, 103, 113);
        public static readonly ArgbColor Color611 = new ArgbColor(136, 172, 224);
        public static readonly ArgbColor Color612 = new ArgbColor(240, 128, 128);
        public static readonly ArgbColor Color613 = new ArgbColor(147, 204, 234);
        public static readonly ArgbColor Color614 = new ArgbColor(245, 105, 145);
        public static readonly ArgbColor Color615 = new ArgbColor(224, 255, 255);
        public static readonly ArgbColor Color616 = new ArgbColor(255, 92, 205);
        public static readonly ArgbColor Color617 = new ArgbColor(200, 173, 127);
        public static readonly ArgbColor Color618 = new ArgbColor(249, 132, 239);
        public static readonly ArgbColor Color619 = new ArgbColor(178, 151, 0);
        public static readonly ArgbColor Color620 = new ArgbColor(250, 250, 210);
        /// <summary>
        /// All channels are 211.
        /// </summary>
        public static readonly ArgbColor Color621 = new ArgbColor(211, 211, 211);
        public static readonly ArgbColor Color622 = new ArgbColor(204, 153, 204);
        public static readonly ArgbColor Color623 = new ArgbColor(144, 238, 144);
        public static readonly ArgbColor Color624 = new ArgbColor(255, 179, 222);
        public static readonly ArgbColor Color625 = new ArgbColor(240, 230, 140);
        public static readonly ArgbColor Color626 = new ArgbColor(211, 155, 203);
        public static readonly ArgbColor Color627 = new ArgbColor(173, 223, 173);
        public static readonly ArgbColor Color628 = new ArgbColor(254, 216, 177);
        public static readonly ArgbColor Color629 = new ArgbColor(230, 168, 215);
        public static readonly ArgbColor Color630 = new ArgbColor(177, 156, 217);
        public static readonly ArgbColor Color631 = new ArgbColor(197, 203, 225);
        public static readonly ArgbColor Color632 = new ArgbColor(255, 182, 193);
        public static readonly ArgbColor Color633 = new ArgbColor(255, 204, 203);
        public static readonly ArgbColor Color634 = new ArgbColor(233, 116, 81);
        public static readonly ArgbColor Color635 = new ArgbColor(255, 160, 122);
        public static readonly ArgbColor Color636 = new ArgbColor(255, 153, 153);
        public static readonly ArgbColor Color637 = new ArgbColor(32, 178, 170);
        /// <summary>
        /// All channels are 216.
        /// </summary>
        public static readonly ArgbColor Color638 = new ArgbColor(216, 216, 216);
        public static readonly ArgbColor Color639 = new ArgbColor(135, 206, 250);
        public static readonly ArgbColor Color640 = new ArgbColor(119, 136, 153);
        public static readonly ArgbColor Color641 = new ArgbColor(176, 196, 222);
        public static readonly ArgbColor Color642 = new ArgbColor(179, 139, 109);
        public static readonly ArgbColor Color643 = new ArgbColor(230, 143, 172);
        public static readonly ArgbColor Color644 = new ArgbColor(255, 255, 224);
        public static readonly ArgbColor Color645 = new ArgbColor(200, 162, 200);
        public static readonly ArgbColor Color646 = new ArgbColor(174, 152, 170);
        public static readonly ArgbColor Color647 = new ArgbColor(191, 255, 0);
        /// <summary>
        /// Third instance of (0, 255, 0) after Color375 and Color480.
        /// </summary>
        public static readonly ArgbColor Color648 = new ArgbColor(0, 255, 0);
        public static readonly ArgbColor Color649 = new ArgbColor(50, 205, 50);
        public static readonly ArgbColor Color650 = new ArgbColor(157, 194, 9);
        public static readonly ArgbColor Color651 = new ArgbColor(25, 89, 5);
        public static readonly ArgbColor Color652 = new ArgbColor(250, 240, 230);
        public static readonly ArgbColor Color653 = new ArgbColor(193, 154, 107);
        public static readonly ArgbColor Color654 = new ArgbColor(222, 111, 161);
        public static readonly ArgbColor Color655 = new ArgbColor(108, 160, 220);
        public static readonly ArgbColor Color656 = new ArgbColor(248, 185, 212);
        public static readonly ArgbColor Color657 = new ArgbColor(103, 76, 71);
        public static readonly ArgbColor Color658 = new ArgbColor(184, 109, 41);
        public static readonly ArgbColor Color659 = new ArgbColor(108, 46, 31);
        public static readonly ArgbColor Color660 = new ArgbColor(152, 116, 86);
        public static readonly ArgbColor Color661 = new ArgbColor(102, 153, 204);
        public static readonly ArgbColor Color662 = new ArgbColor(254, 253, 250);
        public static readonly ArgbColor Color663 = new ArgbColor(255, 228, 205);
        public static readonly ArgbColor Color664 = new ArgbColor(230, 32, 32);
        public static readonly ArgbColor Color665 = new ArgbColor(0, 28, 61);
        public static readonly ArgbColor Color666 = new ArgbColor(255, 189, 136);
        public static readonly ArgbColor Color667 = new ArgbColor(204, 51, 54);
        /// <summary>
        /// Holds (255, 0, 255), repeating Color444.
        /// </summary>
        public static readonly ArgbColor Color668 = new ArgbColor(255, 0, 255);
        public static readonly ArgbColor Color669 = new ArgbColor(255, 85, 163);
        public static readonly ArgbColor Color670 = new ArgbColor(202, 31, 123);
        public static readonly ArgbColor Color671 = new ArgbColor(208, 65, 126);
        public static readonly ArgbColor Color672 = new ArgbColor(255, 0, 144);
        public static readonly ArgbColor Color673 = new ArgbColor(159, 69, 118);
        public static readonly ArgbColor Color674 = new ArgbColor(204, 51, 139);
        public static readonly ArgbColor Color675 = new ArgbColor(170, 240, 209);
        public static readonly ArgbColor Color676 = new ArgbColor(255, 68, 102);
        public static readonly ArgbColor Color677 = new ArgbColor(248, 244, 255);
        public static readonly ArgbColor Color678 = new ArgbColor(192, 64, 0);
        public static readonly ArgbColor Color679 = new ArgbColor(251, 236, 93);
        public static readonly ArgbColor Color680 = new ArgbColor(242, 198, 73);
        public static readonly ArgbColor Color681 = new ArgbColor(96, 80, 220);
        public static readonly ArgbColor Color682 = new ArgbColor(11, 218, 81);
        public static readonly ArgbColor Color683 = new ArgbColor(151, 154, 170);
        public static readonly ArgbColor Color684 = new ArgbColor(243, 122, 72);
        public static readonly ArgbColor Color685 = new ArgbColor(150, 255, 0);
        public static readonly ArgbColor Color686 = new ArgbColor(255, 130, 67);
        public static readonly ArgbColor Color687 = new ArgbColor(116, 195, 101);
        public static readonly ArgbColor Color688 = new ArgbColor(136, 0, 133);
        public static readonly ArgbColor Color689 = new ArgbColor(234, 162, 33);
        public static readonly ArgbColor Color690 = new ArgbColor(195, 33, 72);
        public static readonly ArgbColor Color691 = new ArgbColor(128, 0, 0);
        public static readonly ArgbColor Color692 = new ArgbColor(176, 48, 96);
        public static readonly ArgbColor Color693 = new ArgbColor(224, 176, 255);
        public static readonly ArgbColor Color694 = new ArgbColor(145, 95, 109);
        public static readonly ArgbColor Color695 = new ArgbColor(239, 152, 170);
        public static readonly ArgbColor Color696 = new ArgbColor(71, 171, 204);
        public static readonly ArgbColor Color697 = new ArgbColor(48, 191, 191);
        public static readonly ArgbColor Color698 = new ArgbColor(172, 172, 230);
        public static readonly ArgbColor Color699 = new ArgbColor(94, 140, 49);
        public static readonly ArgbColor Color700 = new ArgbColor(217, 230, 80);
        public static readonly ArgbColor Color701 = new ArgbColor(115, 51, 128);
        public static readonly ArgbColor Color702 = new ArgbColor(217, 33, 33);
        public static readonly ArgbColor Color703 = new ArgbColor(166, 58, 121);
        public static readonly ArgbColor Color704 = new ArgbColor(250, 250, 55);
        public static readonly ArgbColor Color705 = new ArgbColor(242, 186, 73);
        public static readonly ArgbColor Color706 = new ArgbColor(76, 145, 65);
        public static readonly ArgbColor Color707 = new ArgbColor(115, 194, 251);
        public static readonly ArgbColor Color708 = new ArgbColor(229, 183, 59);
        public static readonly ArgbColor Color709 = new ArgbColor(102, 221, 170);
        public static readonly ArgbColor Color710 = new ArgbColor(0, 0, 205);
        public static readonly ArgbColor Color711 = new ArgbColor(226, 6, 44);
        public static readonly ArgbColor Color712 = new ArgbColor(175, 64, 53);
        public static readonly ArgbColor Color713 = new ArgbColor(243, 229, 171);
        public static readonly ArgbColor Color714 = new ArgbColor(3, 80, 150);
        public static readonly ArgbColor Color715 = new ArgbColor(28, 53, 45);
        /// <summary>
        /// Holds (221, 160, 221), repeated by Color877 and Color965. Red equals Blue, so a red/blue
        /// swap leaves it unchanged.
        /// </summary>
        public static readonly ArgbColor Color716 = new ArgbColor(221, 160, 221);
        public static readonly ArgbColor Color717 = new ArgbColor(186, 85, 211);
        public static readonly ArgbColor Color718 = new ArgbColor(0, 103, 165);
        public static readonly ArgbColor Color719 = new ArgbColor(147, 112, 219);
        public static readonly ArgbColor Color720 = new ArgbColor(187, 51, 133);
        public static readonly ArgbColor Color721 = new ArgbColor(170, 64, 105);
        public static readonly ArgbColor Color722 = new ArgbColor(60, 179, 113);
        public static readonly ArgbColor Color723 = new ArgbColor(128, 218, 235);
        public static readonly ArgbColor Color724 = new ArgbColor(123, 104, 238);
        public static readonly ArgbColor Color725 = new ArgbColor(201, 220, 135);
        public static readonly ArgbColor Color726 = new ArgbColor(0, 250, 154);
        public static readonly ArgbColor Color727 = new ArgbColor(103, 76, 71);
        public static readonly ArgbColor Color728 = new ArgbColor(72, 209, 204);
        public static readonly ArgbColor Color729 = new ArgbColor(121, 68, 59);
        public static readonly ArgbColor Color730 = new ArgbColor(217, 96, 59);
        public static readonly ArgbColor Color731 = new ArgbColor(199, 21, 133);
        public static readonly ArgbColor Color732 = new ArgbColor(248, 184, 120);
        public static readonly ArgbColor Color733 = new ArgbColor(248, 222, 126);
        public static readonly ArgbColor Color734 = new ArgbColor(253, 188, 180);
        public static readonly ArgbColor Color735 = new ArgbColor(193, 249, 162);
        public static readonly ArgbColor Color736 = new ArgbColor(50, 82, 123);
        public static readonly ArgbColor Color737 = new ArgbColor(169, 113, 66);
        public static readonly ArgbColor Color738 = new ArgbColor(172, 67, 19);
        /// <summary>
        /// Holds (169, 113, 66), the same as Color737 two fields earlier.
        /// </summary>
        public static readonly ArgbColor Color739 = new ArgbColor(169, 113, 66);
        public static readonly ArgbColor Color740 = new ArgbColor(41, 110, 1);
        public static readonly ArgbColor Color741 = new ArgbColor(218, 104, 15);
        public static readonly ArgbColor Color742 = new ArgbColor(237, 166, 196);
        public static readonly ArgbColor Color743 = new ArgbColor(166, 44, 43);
        public static readonly ArgbColor Color744 = new ArgbColor(10, 126, 140);
        public static readonly ArgbColor Color745 = new ArgbColor(168, 169, 173);
        public static readonly ArgbColor Color746 = new ArgbColor(156, 124, 56);
        public static readonly ArgbColor Color747 = new ArgbColor(91, 10, 145);
        public static readonly ArgbColor Color748 = new ArgbColor(253, 204, 13);
        public static readonly ArgbColor Color749 = new ArgbColor(228, 0, 124);
        public static readonly ArgbColor Color750 = new ArgbColor(126, 212, 230);
        public static readonly ArgbColor Color751 = new ArgbColor(141, 217, 204);
        public static readonly ArgbColor Color752 = new ArgbColor(139, 114, 190);
        public static readonly ArgbColor Color753 = new ArgbColor(139, 134, 128);
        public static readonly ArgbColor Color754 = new ArgbColor(77, 140, 87);
        public static readonly ArgbColor Color755 = new ArgbColor(172, 191, 96);
        public static readonly ArgbColor Color756 = new ArgbColor(217, 130, 181);
        public static readonly ArgbColor Color757 = new ArgbColor(229, 142, 115);
        public static readonly ArgbColor Color758 = new ArgbColor(165, 83, 83);
        public static readonly ArgbColor Color759 = new ArgbColor(255, 235, 0);
        public static readonly ArgbColor Color760 = new ArgbColor(236, 177, 118);
        public static readonly ArgbColor Color761 = new ArgbColor(112, 38, 112);
        public static readonly ArgbColor Color762 = new ArgbColor(25, 25, 112);
        public static readonly ArgbColor Color763 = new ArgbColor(0, 70, 140);
        public static readonly ArgbColor Color764 = new ArgbColor(0, 73, 83);
        public static readonly ArgbColor Color765 = new ArgbColor(255, 196, 12);
        public static readonly ArgbColor Color766 = new ArgbColor(253, 255, 245);
        public static readonly ArgbColor Color767 = new ArgbColor(132, 86, 60);
        public static readonly ArgbColor Color768 = new ArgbColor(255, 218, 233);
        public static readonly ArgbColor Color769 = new ArgbColor(227, 249, 136);
        public static readonly ArgbColor Color770 = new ArgbColor(54, 116, 125);
        public static readonly ArgbColor Color771 = new ArgbColor(245, 224, 80);
        public static readonly ArgbColor Color772 = new ArgbColor(62, 180, 137);
        public static readonly ArgbColor Color773 = new ArgbColor(245, 255, 250);
        public static readonly ArgbColor Color774 = new ArgbColor(152, 255, 152);
        public static readonly ArgbColor Color775 = new ArgbColor(187, 180, 119);
        public static readonly ArgbColor Color776 = new ArgbColor(255, 228, 225);
        public static readonly ArgbColor Color777 = new ArgbColor(250, 235, 215);
        /// <summary>
        /// Holds (150, 113, 23), the second of four fields with that triple.
        /// </summary>
        public static readonly ArgbColor Color778 = new ArgbColor(150, 113, 23);
        public static readonly ArgbColor Color779 = new ArgbColor(58, 168, 193);
        public static readonly ArgbColor Color780 = new ArgbColor(115, 169, 194);
        public static readonly ArgbColor Color781 = new ArgbColor(174, 12, 0);
        public static readonly ArgbColor Color782 = new ArgbColor(141, 163, 153);
        public static readonly ArgbColor Color783 = new ArgbColor(138, 154, 91);
        public static readonly ArgbColor Color784 = new ArgbColor(48, 186, 143);
        public static readonly ArgbColor Color785 = new ArgbColor(153, 122, 141);
        public static readonly ArgbColor Color786 = new ArgbColor(24, 69, 59);
        public static readonly ArgbColor Color787 = new ArgbColor(112, 84, 62);
        public static readonly ArgbColor Color788 = new ArgbColor(48, 96, 48);
        public static readonly ArgbColor Color789 = new ArgbColor(197, 75, 140);
        public static readonly ArgbColor Color790 = new ArgbColor(200, 80, 155);
        public static readonly ArgbColor Color791 = new ArgbColor(130, 142, 132);
        public static readonly ArgbColor Color792 = new ArgbColor(255, 219, 88);
        public static readonly ArgbColor Color793 = new ArgbColor(205, 122, 0);
        public static readonly ArgbColor Color794 = new ArgbColor(110, 110, 48);
        public static readonly ArgbColor Color795 = new ArgbColor(225, 173, 1);
        public static readonly ArgbColor Color796 = new ArgbColor(49, 120, 115);
        public static readonly ArgbColor Color797 = new ArgbColor(214, 82, 130);
        public static readonly ArgbColor Color798 = new ArgbColor(173, 67, 121);
        public static readonly ArgbColor Color799 = new ArgbColor(255, 85, 0);
        /// <summary>
        /// Holds (250, 218, 94), also held by Color1078 and Color1196.
        /// </summary>
        public static readonly ArgbColor Color800 = new ArgbColor(250, 218, 94);
        public static readonly ArgbColor Color801 = new ArgbColor(255, 222, 173);
        public static readonly ArgbColor Color802 = new ArgbColor(0, 0, 128);
        public static readonly ArgbColor Color803 = new ArgbColor(25, 116, 210);
        public static readonly ArgbColor Color804 = new ArgbColor(27, 3, 163);
        public static readonly ArgbColor Color805 = new ArgbColor(57, 255, 20);
        public static readonly ArgbColor Color806 = new ArgbColor(33, 79, 198);
        public static readonly ArgbColor Color807 = new ArgbColor(215, 131, 127);
        public static readonly ArgbColor Color808 = new ArgbColor(114, 116, 114);
        public static readonly ArgbColor Color809 = new ArgbColor(164, 221, 237);
        public static readonly ArgbColor Color810 = new ArgbColor(5, 144, 51);
        public static readonly ArgbColor Color811 = new ArgbColor(233, 255, 219);
        public static readonly ArgbColor Color812 = new ArgbColor(79, 66, 181);
        public static readonly ArgbColor Color813 = new ArgbColor(0, 119, 190);
        public static readonly ArgbColor Color814 = new ArgbColor(72, 191, 145);
        public static readonly ArgbColor Color815 = new ArgbColor(204, 119, 34);
        /// <summary>
        /// Only Green is set, at 128, repeating Color482.
        /// </summary>
        public static readonly ArgbColor Color816 = new ArgbColor(0, 128, 0);
        public static readonly ArgbColor Color817 = new ArgbColor(253, 82, 64);
        public static readonly ArgbColor Color818 = new ArgbColor(67, 48, 46);
        public static readonly ArgbColor Color819 = new ArgbColor(207, 181, 59);
        public static readonly ArgbColor Color820 = new ArgbColor(86, 60, 92);
        public static readonly ArgbColor Color821 = new ArgbColor(253, 245, 230);
        public static readonly ArgbColor Color822 = new ArgbColor(121, 104, 120);
        public static readonly ArgbColor Color823 = new ArgbColor(103, 49, 71);
        public static readonly ArgbColor Color824 = new ArgbColor(134, 126, 54);
        public static readonly ArgbColor Color825 = new ArgbColor(192, 128, 129);
        public static readonly ArgbColor Color826 = new ArgbColor(132, 132, 130);
        public static readonly ArgbColor Color827 = new ArgbColor(128, 128, 0);
        public static readonly ArgbColor Color828 = new ArgbColor(181, 179, 92);
        public static readonly ArgbColor Color829 = new ArgbColor(154, 185, 115);
        public static readonly ArgbColor Color830 = new ArgbColor(53, 56, 57);
        public static readonly ArgbColor Color831 = new ArgbColor(168, 195, 188);
        public static readonly ArgbColor Color832 = new ArgbColor(183, 132, 167);
        public static readonly ArgbColor Color833 = new ArgbColor(255, 102, 0);
        public static readonly ArgbColor Color834 = new ArgbColor(255, 127, 0);
        public static readonly ArgbColor Color835 = new ArgbColor(255, 117, 56);
        public static readonly ArgbColor Color836 = new ArgbColor(255, 88, 0);
        public static readonly ArgbColor Color837 = new ArgbColor(251, 153, 2);
        public static readonly ArgbColor Color838 = new ArgbColor(255, 165, 0);
        public static readonly ArgbColor Color839 = new ArgbColor(255, 159, 0);
        public static readonly ArgbColor Color840 = new ArgbColor(255, 104, 31);
        public static readonly ArgbColor Color841 = new ArgbColor(255, 83, 73);
        public static readonly ArgbColor Color842 = new ArgbColor(250, 91, 61);
        public static readonly ArgbColor Color843 = new ArgbColor(245, 189, 31);
        public static readonly ArgbColor Color844 = new ArgbColor(248, 213, 104);
        public static readonly ArgbColor Color845 = new ArgbColor(218, 112, 214);
        public static readonly ArgbColor Color846 = new ArgbColor(242, 189, 205);
        public static readonly ArgbColor Color847 = new ArgbColor(226, 156, 210);
        public static readonly ArgbColor Color848 = new ArgbColor(251, 79, 20);
        public static readonly ArgbColor Color849 = new ArgbColor(101, 67, 33);
        public static readonly ArgbColor Color850 = new ArgbColor(65, 74, 76);
        public static readonly ArgbColor Color851 = new ArgbColor(45, 56, 58);
        public static readonly ArgbColor Color852 = new ArgbColor(255, 110, 74);
        /// <summary>
        /// Holds (128, 0, 32), the same bytes as Color79.
        /// </summary>
        public static readonly ArgbColor Color853 = new ArgbColor(128, 0, 32);
        public static readonly ArgbColor Color854 = new ArgbColor(0, 33, 71);
        public static readonly ArgbColor Color855 = new ArgbColor(109, 154, 121);
        public static readonly ArgbColor Color856 = new ArgbColor(153, 0, 0);
        public static readonly ArgbColor Color857 = new ArgbColor(28, 169, 201);
        public static readonly ArgbColor Color858 = new ArgbColor(0, 102, 0);
        public static readonly ArgbColor Color859 = new ArgbColor(39, 59, 226);
        public static readonly ArgbColor Color860 = new ArgbColor(104, 40, 96);
        public static readonly ArgbColor Color861 = new ArgbColor(188, 212, 230);
        public static readonly ArgbColor Color862 = new ArgbColor(175, 238, 238);
        public static readonly ArgbColor Color863 = new ArgbColor(152, 118, 84);
        public static readonly ArgbColor Color864 = new ArgbColor(175, 64, 53);
        public static readonly ArgbColor Color865 = new ArgbColor(155, 196, 226);
        public static readonly ArgbColor Color866 = new ArgbColor(221, 173, 175);
        public static readonly ArgbColor Color867 = new ArgbColor(218, 138, 103);
        public static readonly ArgbColor Color868 = new ArgbColor(171, 205, 239);
        public static readonly ArgbColor Color869 = new ArgbColor(135, 211, 248);
        public static readonly ArgbColor Color870 = new ArgbColor(230, 190, 138);
        public static readonly ArgbColor Color871 = new ArgbColor(238, 232, 170);
        public static readonly ArgbColor Color872 = new ArgbColor(152, 251, 152);
        public static readonly ArgbColor Color873 = new ArgbColor(220, 208, 255);
        public static readonly ArgbColor Color874 = new ArgbColor(249, 132, 229);
        public static readonly ArgbColor Color875 = new ArgbColor(255, 153, 204);
        public static readonly ArgbColor Color876 = new ArgbColor(250, 218, 221);
        public static readonly ArgbColor Color877 = new ArgbColor(221, 160, 221);
        public static readonly ArgbColor Color878 = new ArgbColor(219, 112, 147);
        public static readonly ArgbColor Color879 = new ArgbColor(150, 222, 209);
        public static readonly ArgbColor Color880 = new ArgbColor(201, 192, 187);
        public static readonly ArgbColor Color881 = new ArgbColor(236, 235, 189);
        public static readonly ArgbColor Color882 = new ArgbColor(188, 152, 126);
        /// <summary>
        /// Holds (175, 238, 238), the same as Color862.
        /// </summary>
        public static readonly ArgbColor Color883 = new ArgbColor(175, 238, 238);
        public static readonly ArgbColor Color884 = new ArgbColor(204, 153, 255);
        public static readonly ArgbColor Color885 = new ArgbColor(219, 112, 147);
        public static readonly ArgbColor Color886 = new ArgbColor(111, 153, 64);
        public static readonly ArgbColor Color887 = new ArgbColor(120, 24, 74);
        public static readonly ArgbColor Color888 = new ArgbColor(0, 155, 125);
        public static readonly ArgbColor Color889 = new ArgbColor(255, 239, 213);
        public static readonly ArgbColor Color890 = new ArgbColor(230, 62, 98);
        public static readonly ArgbColor Color891 = new ArgbColor(80, 200, 120);
        public static readonly ArgbColor Color892 = new ArgbColor(217, 152, 160);
        public static readonly ArgbColor Color893 = new ArgbColor(174, 198, 207);
        public static readonly ArgbColor Color894 = new ArgbColor(131, 105, 83);
        public static readonly ArgbColor Color895 = new ArgbColor(207, 207, 196);
        public static readonly ArgbColor Color896 = new ArgbColor(119, 221, 119);
        public static readonly ArgbColor Color897 = new ArgbColor(244, 154, 194);
        public static readonly ArgbColor Color898 = new ArgbColor(255, 179, 71);
        public static readonly ArgbColor Color899 = new ArgbColor(222, 165, 164);
        public static readonly ArgbColor Color900 = new ArgbColor(179, 158, 181);
        public static readonly ArgbColor Color901 = new ArgbColor(255, 105, 97);
        public static readonly ArgbColor Color902 = new ArgbColor(203, 153, 201);
        public static readonly ArgbColor Color903 = new ArgbColor(253, 253, 150);
        /// <summary>
        /// Holds (128, 0, 128), the same as Color983. Red equals Blue, so a red/blue swap would not
        /// change it.
        /// </summary>
        public static readonly ArgbColor Color904 = new ArgbColor(128, 0, 128);
        public static readonly ArgbColor Color905 = new ArgbColor(83, 104, 120);
        public static readonly ArgbColor Color906 = new ArgbColor(255, 229, 180);
        public static readonly ArgbColor Color907 = new ArgbColor(255, 203, 164);
        public static readonly ArgbColor Color908 = new ArgbColor(255, 204, 153);
        public static readonly ArgbColor Color909 = new ArgbColor(255, 218, 185);
        public static readonly ArgbColor Color910 = new ArgbColor(250, 223, 173);
        public static readonly ArgbColor Color911 = new ArgbColor(209, 226, 49);
        public static readonly ArgbColor Color912 = new ArgbColor(234, 224, 200);
        public static readonly ArgbColor Color913 = new ArgbColor(136, 216, 192);
        public static readonly ArgbColor Color914 = new ArgbColor(183, 104, 162);
        public static readonly ArgbColor Color915 = new ArgbColor(230, 226, 0);
        public static readonly ArgbColor Color916 = new ArgbColor(204, 204, 255);
        public static readonly ArgbColor Color917 = new ArgbColor(195, 205, 230);
        public static readonly ArgbColor Color918 = new ArgbColor(225, 44, 44);
        public static readonly ArgbColor Color919 = new ArgbColor(28, 57, 187);
        public static readonly ArgbColor Color920 = new ArgbColor(0, 166, 147);
        public static readonly ArgbColor Color921 = new ArgbColor(50, 18, 122);
        public static readonly ArgbColor Color922 = new ArgbColor(217, 144, 88);
        public static readonly ArgbColor Color923 = new ArgbColor(247, 127, 190);
        public static readonly ArgbColor Color924 = new ArgbColor(112, 28, 28);
        public static readonly ArgbColor Color925 = new ArgbColor(204, 51, 51);
        public static readonly ArgbColor Color926 = new ArgbColor(254, 40, 162);
        public static readonly ArgbColor Color927 = new ArgbColor(236, 88, 0);
        public static readonly ArgbColor Color928 = new ArgbColor(205, 133, 63);
        public static readonly ArgbColor Color929 = new ArgbColor(139, 168, 183);
        public static readonly ArgbColor Color930 = new ArgbColor(0, 56, 167);
        public static readonly ArgbColor Color931 = new ArgbColor(110, 58, 7);
        public static readonly ArgbColor Color932 = new ArgbColor(93, 25, 22);
        public static readonly ArgbColor Color933 = new ArgbColor(177, 115, 4);
        public static readonly ArgbColor Color934 = new ArgbColor(255, 223, 0);
        /// <summary>
        /// All channels are 140.
        /// </summary>
        public static readonly ArgbColor Color935 = new ArgbColor(140, 140, 140);
        public static readonly ArgbColor Color936 = new ArgbColor(0, 133, 67);
        public static readonly ArgbColor Color937 = new ArgbColor(255, 115, 0);
        public static readonly ArgbColor Color938 = new ArgbColor(250, 26, 142);
        public static readonly ArgbColor Color939 = new ArgbColor(206, 17, 39);
        /// <summary>
        /// All channels are 179.
        /// </summary>
        public static readonly ArgbColor Color940 = new ArgbColor(179, 179, 179);
        public static readonly ArgbColor Color941 = new ArgbColor(129, 0, 127);
        public static readonly ArgbColor Color942 = new ArgbColor(254, 203, 0);
        public static readonly ArgbColor Color943 = new ArgbColor(223, 0, 255);
        public static readonly ArgbColor Color944 = new ArgbColor(0, 15, 137);
        public static readonly ArgbColor Color945 = new ArgbColor(18, 53, 36);
        public static readonly ArgbColor Color946 = new ArgbColor(69, 177, 232);
        public static readonly ArgbColor Color947 = new ArgbColor(195, 11, 78);
        public static readonly ArgbColor Color948 = new ArgbColor(253, 221, 230);
        public static readonly ArgbColor Color949 = new ArgbColor(1, 121, 111);
        public static readonly ArgbColor Color950 = new ArgbColor(42, 47, 35);
        public static readonly ArgbColor Color951 = new ArgbColor(86, 60, 13);
        public static readonly ArgbColor Color952 = new ArgbColor(255, 192, 203);
        public static readonly ArgbColor Color953 = new ArgbColor(215, 72, 148);
        public static readonly ArgbColor Color954 = new ArgbColor(252, 116, 253);
        public static readonly ArgbColor Color955 = new ArgbColor(255, 221, 244);
        public static readonly ArgbColor Color956 = new ArgbColor(216, 178, 209);
        public static readonly ArgbColor Color957 = new ArgbColor(255, 153, 102);
        public static readonly ArgbColor Color958 = new ArgbColor(231, 172, 207);
        public static readonly ArgbColor Color959 = new ArgbColor(152, 0, 54);
        public static readonly ArgbColor Color960 = new ArgbColor(247, 143, 167);
        public static readonly ArgbColor Color961 = new ArgbColor(147, 197, 114);
        public static readonly ArgbColor Color962 = new ArgbColor(57, 18, 133);
        public static readonly ArgbColor Color963 = new ArgbColor(229, 228, 226);
        public static readonly ArgbColor Color964 = new ArgbColor(142, 69, 133);
        public static readonly ArgbColor Color965 = new ArgbColor(221, 160, 221);
        public static readonly ArgbColor Color966 = new ArgbColor(89, 70, 178);
        public static readonly ArgbColor Color967 = new ArgbColor(55, 79, 107);
        public static readonly ArgbColor Color968 = new ArgbColor(93, 164, 147);
        public static readonly ArgbColor Color969 = new ArgbColor(134, 96, 142);
        public static readonly ArgbColor Color970 = new ArgbColor(190, 79, 98);
        public static readonly ArgbColor Color971 = new ArgbColor(255, 90, 54);
        public static readonly ArgbColor Color972 = new ArgbColor(176, 224, 230);
        public static readonly ArgbColor Color973 = new ArgbColor(255, 133, 207);
        public static readonly ArgbColor Color974 = new ArgbColor(245, 128, 37);
        public static readonly ArgbColor Color975 = new ArgbColor(112, 28, 28);
        public static readonly ArgbColor Color976 = new ArgbColor(0, 49, 83);
        public static readonly ArgbColor Color977 = new ArgbColor(223, 0, 255);
        public static readonly ArgbColor Color978 = new ArgbColor(204, 136, 153);
        public static readonly ArgbColor Color979 = new ArgbColor(114, 47, 55);
        public static readonly ArgbColor Color980 = new ArgbColor(100, 65, 23);
        public static readonly ArgbColor Color981 = new ArgbColor(59, 51, 28);
        public static readonly ArgbColor Color982 = new ArgbColor(255, 117, 24);
        public static readonly ArgbColor Color983 = new ArgbColor(128, 0, 128);
        public static readonly ArgbColor Color984 = new ArgbColor(159, 0, 197);
        /// <summary>
        /// Holds (160, 32, 240), the same as Color1297.
        /// </summary>
        public static readonly ArgbColor Color985 = new ArgbColor(160, 32, 240);
        public static readonly ArgbColor Color986 = new ArgbColor(105, 53, 156);
        public static readonly ArgbColor Color987 = new ArgbColor(150, 120, 182);
        public static readonly ArgbColor Color988 = new ArgbColor(78, 81, 128);
        public static readonly ArgbColor Color989 = new ArgbColor(254, 78, 218);
        public static readonly ArgbColor Color990 = new ArgbColor(156, 81, 182);
        public static readonly ArgbColor Color991 = new ArgbColor(80, 64, 77);
        public static readonly ArgbColor Color992 = new ArgbColor(154, 78, 174);
        public static readonly ArgbColor Color993 = new ArgbColor(81, 72, 79);
        public static readonly ArgbColor Color994 = new ArgbColor(67, 107, 149);
        public static readonly ArgbColor Color995 = new ArgbColor(232, 204, 215);
        /// <summary>
        /// All channels are 166.
        /// </summary>
        public static readonly ArgbColor Color996 = new ArgbColor(166, 166, 166);
        public static readonly ArgbColor Color997 = new ArgbColor(142, 58, 89);
        public static readonly ArgbColor Color998 = new ArgbColor(106, 84, 69);
        public static readonly ArgbColor Color999 = new ArgbColor(93, 138, 168);
        public static readonly ArgbColor Color1000 = new ArgbColor(255, 53, 94);
        public static readonly ArgbColor Color1001 = new ArgbColor(36, 33, 36);
        public static readonly ArgbColor Color1002 = new ArgbColor(251, 171, 96);
        public static readonly ArgbColor Color1003 = new ArgbColor(227, 11, 93);
        public static readonly ArgbColor Color1004 = new ArgbColor(145, 95, 109);
        public static readonly ArgbColor Color1005 = new ArgbColor(226, 80, 152);
        public static readonly ArgbColor Color1006 = new ArgbColor(179, 68, 108);
        public static readonly ArgbColor Color1007 = new ArgbColor(214, 138, 89);
        public static readonly ArgbColor Color1008 = new ArgbColor(130, 102, 68);
        public static readonly ArgbColor Color1009 = new ArgbColor(255, 51, 204);
        public static readonly ArgbColor Color1010 = new ArgbColor(227, 37, 107);
        public static readonly ArgbColor Color1011 = new ArgbColor(141, 78, 133);
        public static readonly ArgbColor Color1012 = new ArgbColor(102, 51, 153);
        /// <summary>
        /// Only Red is set, at 255. Swapping the red and blue arguments by mistake would give (0,
        /// 0, 255). Passing a fourth 0 would move the values into Alpha 255, Red 0, Green 0, Blue
        /// 0.
        /// </summary>
        public static readonly ArgbColor Color1013 = new ArgbColor(255, 0, 0);
        public static readonly ArgbColor Color1014 = new ArgbColor(238, 32, 77);
        public static readonly ArgbColor Color1015 = new ArgbColor(242, 0, 60);
        public static readonly ArgbColor Color1016 = new ArgbColor(196, 2, 51);
        public static readonly ArgbColor Color1017 = new ArgbColor(237, 41, 57);
        public static readonly ArgbColor Color1018 = new ArgbColor(237, 28, 36);
        public static readonly ArgbColor Color1019 = new ArgbColor(254, 39, 18);
        public static readonly ArgbColor Color1020 = new ArgbColor(165, 42, 42);
        public static readonly ArgbColor Color1021 = new ArgbColor(134, 1, 17);
        public static readonly ArgbColor Color1022 = new ArgbColor(255, 83, 73);
        public static readonly ArgbColor Color1023 = new ArgbColor(255, 104, 31);
        public static readonly ArgbColor Color1024 = new ArgbColor(255, 69, 0);
        public static readonly ArgbColor Color1025 = new ArgbColor(228, 0, 120);
        public static readonly ArgbColor Color1026 = new ArgbColor(253, 58, 74);
        public static readonly ArgbColor Color1027 = new ArgbColor(199, 21, 133);
        public static readonly ArgbColor Color1028 = new ArgbColor(192, 68, 143);
        public static readonly ArgbColor Color1029 = new ArgbColor(146, 43, 62);
        public static readonly ArgbColor Color1030 = new ArgbColor(164, 90, 82);
        public static readonly ArgbColor Color1031 = new ArgbColor(82, 45, 128);
        /// <summary>
        /// All three color channels are 0, but Alpha is 255 because this goes through the
        /// three-argument constructor. An instance from new ArgbColor() also has zero color
        /// channels yet Alpha 0, so the two differ even under a byte-by-byte comparison that
        /// includes Alpha.
        /// </summary>
        public static readonly ArgbColor Color1032 = new ArgbColor(0, 0, 0);
        public static readonly ArgbColor Color1033 = new ArgbColor(0, 35, 135);
        public static readonly ArgbColor Color1034 = new ArgbColor(119, 118, 150);
        public static readonly ArgbColor Color1035 = new ArgbColor(0, 64, 64);
        public static readonly ArgbColor Color1036 = new ArgbColor(1, 11, 19);
        public static readonly ArgbColor Color1037 = new ArgbColor(1, 2, 3);
        public static readonly ArgbColor Color1038 = new ArgbColor(241, 167, 254);
        public static readonly ArgbColor Color1039 = new ArgbColor(215, 0, 64);
        public static readonly ArgbColor Color1040 = new ArgbColor(8, 146, 208);
        public static readonly ArgbColor Color1041 = new ArgbColor(167, 107, 207);
        public static readonly ArgbColor Color1042 = new ArgbColor(182, 102, 210);
        public static readonly ArgbColor Color1043 = new ArgbColor(176, 48, 96);
        public static readonly ArgbColor Color1044 = new ArgbColor(68, 76, 56);
        public static readonly ArgbColor Color1045 = new ArgbColor(255, 195, 36);
        public static readonly ArgbColor Color1046 = new ArgbColor(112, 66, 65);
        public static readonly ArgbColor Color1047 = new ArgbColor(0, 204, 204);
        public static readonly ArgbColor Color1048 = new ArgbColor(138, 127, 128);
        public static readonly ArgbColor Color1049 = new ArgbColor(131, 137, 150);
        public static readonly ArgbColor Color1050 = new ArgbColor(41, 14, 5);
        /// <summary>
        /// Holds (255, 0, 127), repeating Color51.
        /// </summary>
        public static readonly ArgbColor Color1051 = new ArgbColor(255, 0, 127);
        public static readonly ArgbColor Color1052 = new ArgbColor(249, 66, 158);
        public static readonly ArgbColor Color1053 = new ArgbColor(158, 94, 111);
        public static readonly ArgbColor Color1054 = new ArgbColor(103, 72, 70);
        public static readonly ArgbColor Color1055 = new ArgbColor(150, 1, 69);
        public static readonly ArgbColor Color1056 = new ArgbColor(183, 110, 121);
        public static readonly ArgbColor Color1057 = new ArgbColor(227, 38, 54);
        public static readonly ArgbColor Color1058 = new ArgbColor(255, 102, 204);
        public static readonly ArgbColor Color1059 = new ArgbColor(170, 152, 169);
        public static readonly ArgbColor Color1060 = new ArgbColor(189, 85, 156);
        public static readonly ArgbColor Color1061 = new ArgbColor(194, 30, 86);
        public static readonly ArgbColor Color1062 = new ArgbColor(144, 93, 93);
        public static readonly ArgbColor Color1063 = new ArgbColor(171, 78, 82);
        public static readonly ArgbColor Color1064 = new ArgbColor(101, 0, 11);
        public static readonly ArgbColor Color1065 = new ArgbColor(212, 0, 0);
        public static readonly ArgbColor Color1066 = new ArgbColor(188, 143, 143);
        public static readonly ArgbColor Color1067 = new ArgbColor(0, 56, 168);
        public static readonly ArgbColor Color1068 = new ArgbColor(0, 35, 102);
        public static readonly ArgbColor Color1069 = new ArgbColor(65, 105, 225);
        public static readonly ArgbColor Color1070 = new ArgbColor(82, 59, 53);
        public static readonly ArgbColor Color1071 = new ArgbColor(202, 44, 146);
        public static readonly ArgbColor Color1072 = new ArgbColor(19, 98, 7);
        public static readonly ArgbColor Color1073 = new ArgbColor(249, 146, 69);
        public static readonly ArgbColor Color1074 = new ArgbColor(231, 56, 149);
        public static readonly ArgbColor Color1075 = new ArgbColor(155, 28, 49);
        public static readonly ArgbColor Color1076 = new ArgbColor(208, 0, 96);
        public static readonly ArgbColor Color1077 = new ArgbColor(120, 81, 169);
        /// <summary>
        /// Holds (250, 218, 94), the second of three fields with that triple.
        /// </summary>
        public static readonly ArgbColor Color1078 = new ArgbColor(250, 218, 94);
        public static readonly ArgbColor Color1079 = new ArgbColor(206, 70, 118);
        public static readonly ArgbColor Color1080 = new ArgbColor(209, 0, 86);
        public static readonly ArgbColor Color1081 = new ArgbColor(224, 17, 95);
        public static readonly ArgbColor Color1082 = new ArgbColor(155, 17, 30);
        public static readonly ArgbColor Color1083 = new ArgbColor(255, 0, 40);
        public static readonly ArgbColor Color1084 = new ArgbColor(187, 101, 40);
        public static readonly ArgbColor Color1085 = new ArgbColor(225, 142, 150);
        public static readonly ArgbColor Color1086 = new ArgbColor(168, 28, 7);
        public static readonly ArgbColor Color1087 = new ArgbColor(128, 70, 27);
        public static readonly ArgbColor Color1088 = new ArgbColor(103, 146, 103);
        public static readonly ArgbColor Color1089 = new ArgbColor(50, 23, 77);
        public static readonly ArgbColor Color1090 = new ArgbColor(183, 65, 14);
        public static readonly ArgbColor Color1091 = new ArgbColor(218, 44, 67);
        public static readonly ArgbColor Color1092 = new ArgbColor(4, 57, 39);
        public static readonly ArgbColor Color1093 = new ArgbColor(139, 69, 19);
        public static readonly ArgbColor Color1094 = new ArgbColor(255, 120, 0);
        public static readonly ArgbColor Color1095 = new ArgbColor(255, 103, 0);
        public static readonly ArgbColor Color1096 = new ArgbColor(238, 210, 2);
        public static readonly ArgbColor Color1097 = new ArgbColor(244, 196, 48);
        public static readonly ArgbColor Color1098 = new ArgbColor(188, 184, 138);
        public static readonly ArgbColor Color1099 = new ArgbColor(35, 41, 122);
        public static readonly ArgbColor Color1100 = new ArgbColor(23, 123, 77);
        public static readonly ArgbColor Color1101 = new ArgbColor(250, 128, 114);
        public static readonly ArgbColor Color1102 = new ArgbColor(255, 145, 164);
        public static readonly ArgbColor Color1103 = new ArgbColor(194, 178, 128);
        public static readonly ArgbColor Color1104 = new ArgbColor(150, 113, 23);
        public static readonly ArgbColor Color1105 = new ArgbColor(236, 213, 64);
        public static readonly ArgbColor Color1106 = new ArgbColor(244, 164, 96);
        public static readonly ArgbColor Color1107 = new ArgbColor(253, 217, 181);
        public static readonly ArgbColor Color1108 = new ArgbColor(150, 113, 23);
        public static readonly ArgbColor Color1109 = new ArgbColor(146, 0, 10);
        public static readonly ArgbColor Color1110 = new ArgbColor(80, 125, 42);
        public static readonly ArgbColor Color1111 = new ArgbColor(15, 82, 186);
        /// <summary>
        /// Holds (0, 103, 165), the same bytes as Color718.
        /// </summary>
        public static readonly ArgbColor Color1112 = new ArgbColor(0, 103, 165);
        public static readonly ArgbColor Color1113 = new ArgbColor(255, 70, 129);
        public static readonly ArgbColor Color1114 = new ArgbColor(203, 161, 53);
        public static readonly ArgbColor Color1115 = new ArgbColor(255, 36, 0);
        public static readonly ArgbColor Color1116 = new ArgbColor(253, 14, 53);
        public static readonly ArgbColor Color1117 = new ArgbColor(255, 145, 175);
        public static readonly ArgbColor Color1118 = new ArgbColor(255, 216, 0);
        public static readonly ArgbColor Color1119 = new ArgbColor(102, 255, 102);
        public static readonly ArgbColor Color1120 = new ArgbColor(0, 105, 148);
        public static readonly ArgbColor Color1121 = new ArgbColor(159, 226, 191);
        public static readonly ArgbColor Color1122 = new ArgbColor(46, 139, 87);
        public static readonly ArgbColor Color1123 = new ArgbColor(0, 255, 205);
        public static readonly ArgbColor Color1124 = new ArgbColor(75, 199, 207);
        public static readonly ArgbColor Color1125 = new ArgbColor(89, 38, 11);
        public static readonly ArgbColor Color1126 = new ArgbColor(255, 245, 238);
        public static readonly ArgbColor Color1127 = new ArgbColor(255, 186, 0);
        public static readonly ArgbColor Color1128 = new ArgbColor(112, 66, 20);
        public static readonly ArgbColor Color1129 = new ArgbColor(138, 121, 93);
        public static readonly ArgbColor Color1130 = new ArgbColor(119, 139, 165);
        public static readonly ArgbColor Color1131 = new ArgbColor(255, 207, 241);
        public static readonly ArgbColor Color1132 = new ArgbColor(0, 158, 96);
        public static readonly ArgbColor Color1133 = new ArgbColor(255, 230, 112);
        public static readonly ArgbColor Color1134 = new ArgbColor(143, 212, 0);
        public static readonly ArgbColor Color1135 = new ArgbColor(217, 134, 149);
        public static readonly ArgbColor Color1136 = new ArgbColor(95, 167, 120);
        public static readonly ArgbColor Color1137 = new ArgbColor(252, 15, 192);
        public static readonly ArgbColor Color1138 = new ArgbColor(255, 111, 255);
        public static readonly ArgbColor Color1139 = new ArgbColor(136, 45, 23);
        /// <summary>
        /// All channels are 192, which is three quarters of 256.
        /// </summary>
        public static readonly ArgbColor Color1140 = new ArgbColor(192, 192, 192);
        public static readonly ArgbColor Color1141 = new ArgbColor(201, 192, 187);
        public static readonly ArgbColor Color1142 = new ArgbColor(170, 169, 173);
        /// <summary>
        /// All channels are 172.
        /// </summary>
        public static readonly ArgbColor Color1143 = new ArgbColor(172, 172, 172);
        public static readonly ArgbColor Color1144 = new ArgbColor(175, 177, 174);
        public static readonly ArgbColor Color1145 = new ArgbColor(93, 137, 186);
        public static readonly ArgbColor Color1146 = new ArgbColor(196, 174, 173);
        public static readonly ArgbColor Color1147 = new ArgbColor(191, 193, 194);
        public static readonly ArgbColor Color1148 = new ArgbColor(203, 65, 11);
        public static readonly ArgbColor Color1149 = new ArgbColor(255, 56, 85);
        public static readonly ArgbColor Color1150 = new ArgbColor(255, 219, 0);
        public static readonly ArgbColor Color1151 = new ArgbColor(0, 116, 116);
        public static readonly ArgbColor Color1152 = new ArgbColor(135, 206, 235);
        public static readonly ArgbColor Color1153 = new ArgbColor(118, 215, 234);
        public static readonly ArgbColor Color1154 = new ArgbColor(207, 113, 175);
        public static readonly ArgbColor Color1155 = new ArgbColor(106, 90, 205);
        public static readonly ArgbColor Color1156 = new ArgbColor(112, 128, 144);
        public static readonly ArgbColor Color1157 = new ArgbColor(41, 150, 23);
        public static readonly ArgbColor Color1158 = new ArgbColor(0, 51, 153);
        public static readonly ArgbColor Color1159 = new ArgbColor(255, 109, 58);
        public static readonly ArgbColor Color1160 = new ArgbColor(200, 65, 134);
        public static readonly ArgbColor Color1161 = new ArgbColor(115, 130, 118);
        public static readonly ArgbColor Color1162 = new ArgbColor(131, 42, 13);
        public static readonly ArgbColor Color1163 = new ArgbColor(16, 12, 8);
        public static readonly ArgbColor Color1164 = new ArgbColor(147, 61, 65);
        public static readonly ArgbColor Color1165 = new ArgbColor(255, 250, 250);
        public static readonly ArgbColor Color1166 = new ArgbColor(206, 200, 239);
        public static readonly ArgbColor Color1167 = new ArgbColor(84, 90, 44);
        public static readonly ArgbColor Color1168 = new ArgbColor(137, 56, 67);
        /// <summary>
        /// All channels are 117.
        /// </summary>
        public static readonly ArgbColor Color1169 = new ArgbColor(117, 117, 117);
        public static readonly ArgbColor Color1170 = new ArgbColor(158, 19, 22);
        public static readonly ArgbColor Color1171 = new ArgbColor(29, 41, 81);
        public static readonly ArgbColor Color1172 = new ArgbColor(128, 117, 50);
        public static readonly ArgbColor Color1173 = new ArgbColor(0, 112, 184);
        public static readonly ArgbColor Color1174 = new ArgbColor(209, 0, 71);
        public static readonly ArgbColor Color1175 = new ArgbColor(229, 26, 76);
        /// <summary>
        /// All channels are 152.
        /// </summary>
        public static readonly ArgbColor Color1176 = new ArgbColor(152, 152, 152);
        public static readonly ArgbColor Color1177 = new ArgbColor(0, 145, 80);
        public static readonly ArgbColor Color1178 = new ArgbColor(232, 97, 0);
        public static readonly ArgbColor Color1179 = new ArgbColor(247, 191, 190);
        public static readonly ArgbColor Color1180 = new ArgbColor(102, 3, 60);
        public static readonly ArgbColor Color1181 = new ArgbColor(230, 0, 38);
        /// <summary>
        /// Third instance of (0, 255, 255), after Color227 and Color374.
        /// </summary>
        public static readonly ArgbColor Color1182 = new ArgbColor(0, 255, 255);
        public static readonly ArgbColor Color1183 = new ArgbColor(76, 40, 130);
        public static readonly ArgbColor Color1184 = new ArgbColor(0, 127, 92);
        public static readonly ArgbColor Color1185 = new ArgbColor(246, 181, 17);
        public static readonly ArgbColor Color1186 = new ArgbColor(139, 95, 77);
        public static readonly ArgbColor Color1187 = new ArgbColor(15, 192, 252);
        public static readonly ArgbColor Color1188 = new ArgbColor(167, 252, 0);
        public static readonly ArgbColor Color1189 = new ArgbColor(135, 255, 42);
        public static readonly ArgbColor Color1190 = new ArgbColor(0, 255, 127);
        public static readonly ArgbColor Color1191 = new ArgbColor(236, 235, 189);
        public static readonly ArgbColor Color1192 = new ArgbColor(0, 123, 184);
        public static readonly ArgbColor Color1193 = new ArgbColor(70, 130, 180);
        public static readonly ArgbColor Color1194 = new ArgbColor(204, 51, 204);
        public static readonly ArgbColor Color1195 = new ArgbColor(95, 138, 139);
        public static readonly ArgbColor Color1196 = new ArgbColor(250, 218, 94);
        /// <summary>
        /// Holds (153, 0, 0), the third of four fields with that triple.
        /// </summary>
        public static readonly ArgbColor Color1197 = new ArgbColor(153, 0, 0);
        public static readonly ArgbColor Color1198 = new ArgbColor(79, 102, 106);
        public static readonly ArgbColor Color1199 = new ArgbColor(228, 217, 111);
        public static readonly ArgbColor Color1200 = new ArgbColor(252, 90, 141);
        public static readonly ArgbColor Color1201 = new ArgbColor(145, 78, 117);
        public static readonly ArgbColor Color1202 = new ArgbColor(255, 64, 76);
        public static readonly ArgbColor Color1203 = new ArgbColor(255, 204, 51);
        public static readonly ArgbColor Color1204 = new ArgbColor(242, 242, 122);
        public static readonly ArgbColor Color1205 = new ArgbColor(227, 171, 87);
        public static readonly ArgbColor Color1206 = new ArgbColor(250, 214, 165);
        public static readonly ArgbColor Color1207 = new ArgbColor(253, 94, 83);
        public static readonly ArgbColor Color1208 = new ArgbColor(207, 107, 169);
        public static readonly ArgbColor Color1209 = new ArgbColor(168, 55, 49);
        public static readonly ArgbColor Color1210 = new ArgbColor(210, 180, 140);
        public static readonly ArgbColor Color1211 = new ArgbColor(217, 154, 108);
        public static readonly ArgbColor Color1212 = new ArgbColor(249, 77, 0);
        public static readonly ArgbColor Color1213 = new ArgbColor(242, 133, 0);
        public static readonly ArgbColor Color1214 = new ArgbColor(255, 204, 0);
        public static readonly ArgbColor Color1215 = new ArgbColor(228, 113, 122);
        public static readonly ArgbColor Color1216 = new ArgbColor(251, 77, 70);
        public static readonly ArgbColor Color1217 = new ArgbColor(72, 60, 50);
        public static readonly ArgbColor Color1218 = new ArgbColor(139, 133, 137);
        public static readonly ArgbColor Color1219 = new ArgbColor(208, 240, 192);
        /// <summary>
        /// Holds (248, 131, 121), the last of three fields with that triple.
        /// </summary>
        public static readonly ArgbColor Color1220 = new ArgbColor(248, 131, 121);
        public static readonly ArgbColor Color1221 = new ArgbColor(244, 194, 194);
        public static readonly ArgbColor Color1222 = new ArgbColor(0, 128, 128);
        public static readonly ArgbColor Color1223 = new ArgbColor(54, 117, 136);
        public static readonly ArgbColor Color1224 = new ArgbColor(153, 230, 179);
        public static readonly ArgbColor Color1225 = new ArgbColor(0, 130, 127);
        public static readonly ArgbColor Color1226 = new ArgbColor(207, 52, 118);
        public static readonly ArgbColor Color1227 = new ArgbColor(60, 33, 38);
        public static readonly ArgbColor Color1228 = new ArgbColor(205, 87, 0);
        public static readonly ArgbColor Color1229 = new ArgbColor(226, 114, 91);
        public static readonly ArgbColor Color1230 = new ArgbColor(216, 191, 216);
        public static readonly ArgbColor Color1231 = new ArgbColor(235, 176, 215);
        /// <summary>
        /// Holds (222, 111, 161), the same as Color157 and Color654. It differs by one in Green
        /// from Color166.
        /// </summary>
        public static readonly ArgbColor Color1232 = new ArgbColor(222, 111, 161);
        public static readonly ArgbColor Color1233 = new ArgbColor(252, 137, 172);
        public static readonly ArgbColor Color1234 = new ArgbColor(10, 186, 181);
        public static readonly ArgbColor Color1235 = new ArgbColor(224, 141, 60);
        public static readonly ArgbColor Color1236 = new ArgbColor(219, 215, 210);
        public static readonly ArgbColor Color1237 = new ArgbColor(135, 134, 129);
        public static readonly ArgbColor Color1238 = new ArgbColor(238, 230, 0);
        public static readonly ArgbColor Color1239 = new ArgbColor(255, 99, 71);
        public static readonly ArgbColor Color1240 = new ArgbColor(116, 108, 192);
        public static readonly ArgbColor Color1241 = new ArgbColor(255, 200, 124);
        public static readonly ArgbColor Color1242 = new ArgbColor(253, 14, 53);
        /// <summary>
        /// All channels are 128, repeating Color476.
        /// </summary>
        public static readonly ArgbColor Color1243 = new ArgbColor(128, 128, 128);
        public static readonly ArgbColor Color1244 = new ArgbColor(0, 117, 94);
        public static readonly ArgbColor Color1245 = new ArgbColor(205, 164, 222);
        public static readonly ArgbColor Color1246 = new ArgbColor(0, 115, 207);
        public static readonly ArgbColor Color1247 = new ArgbColor(62, 142, 222);
        public static readonly ArgbColor Color1248 = new ArgbColor(255, 135, 141);
        public static readonly ArgbColor Color1249 = new ArgbColor(222, 170, 136);
        public static readonly ArgbColor Color1250 = new ArgbColor(181, 114, 129);
        public static readonly ArgbColor Color1251 = new ArgbColor(64, 224, 208);
        public static readonly ArgbColor Color1252 = new ArgbColor(0, 255, 239);
        public static readonly ArgbColor Color1253 = new ArgbColor(160, 214, 180);
        public static readonly ArgbColor Color1254 = new ArgbColor(0, 197, 205);
        public static readonly ArgbColor Color1255 = new ArgbColor(138, 154, 91);
        /// <summary>
        /// Third field holding (250, 214, 165), after Color315 and Color1206.
        /// </summary>
        public static readonly ArgbColor Color1256 = new ArgbColor(250, 214, 165);
        public static readonly ArgbColor Color1257 = new ArgbColor(111, 78, 55);
        public static readonly ArgbColor Color1258 = new ArgbColor(124, 72, 72);
        /// <summary>
        /// Third field holding (166, 123, 91), after Color99 and Color427.
        /// </summary>
        public static readonly ArgbColor Color1259 = new ArgbColor(166, 123, 91);
        public static readonly ArgbColor Color1260 = new ArgbColor(192, 153, 153);
        public static readonly ArgbColor Color1261 = new ArgbColor(138, 73, 107);
        public static readonly ArgbColor Color1262 = new ArgbColor(102, 2, 60);
        public static readonly ArgbColor Color1263 = new ArgbColor(0, 51, 170);
        public static readonly ArgbColor Color1264 = new ArgbColor(217, 0, 76);
        public static readonly ArgbColor Color1265 = new ArgbColor(136, 120, 195);
        public static readonly ArgbColor Color1266 = new ArgbColor(83, 104, 149);
        public static readonly ArgbColor Color1267 = new ArgbColor(255, 179, 0);
        public static readonly ArgbColor Color1268 = new ArgbColor(186, 0, 1);
        public static readonly ArgbColor Color1269 = new ArgbColor(60, 208, 112);
        public static readonly ArgbColor Color1270 = new ArgbColor(63, 0, 255);
        public static readonly ArgbColor Color1271 = new ArgbColor(65, 102, 245);
        public static readonly ArgbColor Color1272 = new ArgbColor(255, 111, 255);
        public static readonly ArgbColor Color1273 = new ArgbColor(252, 108, 133);
        public static readonly ArgbColor Color1274 = new ArgbColor(99, 81, 71);
        public static readonly ArgbColor Color1275 = new ArgbColor(255, 221, 202);
        public static readonly ArgbColor Color1276 = new ArgbColor(91, 146, 229);
        public static readonly ArgbColor Color1277 = new ArgbColor(183, 135, 39);
        public static readonly ArgbColor Color1278 = new ArgbColor(247, 127, 0);
        public static readonly ArgbColor Color1279 = new ArgbColor(255, 255, 102);
        public static readonly ArgbColor Color1280 = new ArgbColor(1, 68, 33);
        public static readonly ArgbColor Color1281 = new ArgbColor(123, 17, 19);
        public static readonly ArgbColor Color1282 = new ArgbColor(174, 32, 41);
        public static readonly ArgbColor Color1283 = new ArgbColor(225, 173, 33);
        public static readonly ArgbColor Color1284 = new ArgbColor(0, 79, 152);
        /// <summary>
        /// Last of four fields holding (153, 0, 0).
        /// </summary>
        public static readonly ArgbColor Color1285 = new ArgbColor(153, 0, 0);
        public static readonly ArgbColor Color1286 = new ArgbColor(255, 204, 0);
        public static readonly ArgbColor Color1287 = new ArgbColor(211, 0, 63);
        /// <summary>
        /// All channels are 8.
        /// </summary>
        public static readonly ArgbColor Color1288 = new ArgbColor(8, 8, 8);
        public static readonly ArgbColor Color1289 = new ArgbColor(102, 66, 40);
        public static readonly ArgbColor Color1290 = new ArgbColor(243, 229, 171);
        public static readonly ArgbColor Color1291 = new ArgbColor(243, 143, 169);
        public static readonly ArgbColor Color1292 = new ArgbColor(197, 179, 88);
        public static readonly ArgbColor Color1293 = new ArgbColor(200, 8, 21);
        public static readonly ArgbColor Color1294 = new ArgbColor(67, 179, 174);
        public static readonly ArgbColor Color1295 = new ArgbColor(227, 66, 52);
        public static readonly ArgbColor Color1296 = new ArgbColor(217, 56, 30);
        public static readonly ArgbColor Color1297 = new ArgbColor(160, 32, 240);
        public static readonly ArgbColor Color1298 = new ArgbColor(24, 136, 13);
        public static readonly ArgbColor Color1299 = new ArgbColor(116, 187, 251);
        public static readonly ArgbColor Color1300 = new ArgbColor(102, 102, 255);
        public static readonly ArgbColor Color1301 = new ArgbColor(100, 233, 134);
        public static readonly ArgbColor Color1302 = new ArgbColor(255, 176, 119);
        public static readonly ArgbColor Color1303 = new ArgbColor(255, 223, 191);
        public static readonly ArgbColor Color1304 = new ArgbColor(255, 255, 191);
        /// <summary>
        /// Holds (143, 0, 255), repeating Color384.
        /// </summary>
        public static readonly ArgbColor Color1305 = new ArgbColor(143, 0, 255);
        public static readonly ArgbColor Color1306 = new ArgbColor(127, 0, 255);
        public static readonly ArgbColor Color1307 = new ArgbColor(150, 61, 127);
        public static readonly ArgbColor Color1308 = new ArgbColor(134, 1, 175);
        public static readonly ArgbColor Color1309 = new ArgbColor(238, 130, 238);
        public static readonly ArgbColor Color1310 = new ArgbColor(50, 74, 178);
        public static readonly ArgbColor Color1311 = new ArgbColor(118, 110, 200);
        public static readonly ArgbColor Color1312 = new ArgbColor(247, 83, 148);
        public static readonly ArgbColor Color1313 = new ArgbColor(137, 20, 70);
        public static readonly ArgbColor Color1314 = new ArgbColor(103, 68, 3);
        public static readonly ArgbColor Color1315 = new ArgbColor(64, 130, 109);
        public static readonly ArgbColor Color1316 = new ArgbColor(0, 150, 152);
        public static readonly ArgbColor Color1317 = new ArgbColor(124, 158, 217);
        public static readonly ArgbColor Color1318 = new ArgbColor(204, 153, 0);
        public static readonly ArgbColor Color1319 = new ArgbColor(146, 39, 36);
        public static readonly ArgbColor Color1320 = new ArgbColor(159, 29, 53);
        public static readonly ArgbColor Color1321 = new ArgbColor(218, 29, 129);
        public static readonly ArgbColor Color1322 = new ArgbColor(0, 170, 238);
        public static readonly ArgbColor Color1323 = new ArgbColor(204, 0, 51);
        public static readonly ArgbColor Color1324 = new ArgbColor(255, 153, 0);
        public static readonly ArgbColor Color1325 = new ArgbColor(166, 214, 8);
        public static readonly ArgbColor Color1326 = new ArgbColor(0, 204, 51);
        public static readonly ArgbColor Color1327 = new ArgbColor(184, 12, 227);
        public static readonly ArgbColor Color1328 = new ArgbColor(255, 95, 0);
        public static readonly ArgbColor Color1329 = new ArgbColor(255, 160, 0);
        public static readonly ArgbColor Color1330 = new ArgbColor(204, 0, 255);
        public static readonly ArgbColor Color1331 = new ArgbColor(255, 0, 108);
        public static readonly ArgbColor Color1332 = new ArgbColor(247, 13, 26);
        public static readonly ArgbColor Color1333 = new ArgbColor(223, 97, 36);
        public static readonly ArgbColor Color1334 = new ArgbColor(0, 204, 255);
        public static readonly ArgbColor Color1335 = new ArgbColor(240, 116, 39);
        public static readonly ArgbColor Color1336 = new ArgbColor(255, 160, 137);
        public static readonly ArgbColor Color1337 = new ArgbColor(229, 96, 36);
        public static readonly ArgbColor Color1338 = new ArgbColor(159, 0, 255);
        public static readonly ArgbColor Color1339 = new ArgbColor(255, 227, 2);
        public static readonly ArgbColor Color1340 = new ArgbColor(191, 192, 238);
        public static readonly ArgbColor Color1341 = new ArgbColor(206, 255, 0);
        public static readonly ArgbColor Color1342 = new ArgbColor(52, 178, 51);
        public static readonly ArgbColor Color1343 = new ArgbColor(0, 66, 66);
        public static readonly ArgbColor Color1344 = new ArgbColor(212, 241, 249);
        public static readonly ArgbColor Color1345 = new ArgbColor(240, 92, 133);
        public static readonly ArgbColor Color1346 = new ArgbColor(191, 65, 71);
        public static readonly ArgbColor Color1347 = new ArgbColor(164, 244, 249);
        public static readonly ArgbColor Color1348 = new ArgbColor(124, 152, 171);
        public static readonly ArgbColor Color1349 = new ArgbColor(100, 84, 82);
        public static readonly ArgbColor Color1350 = new ArgbColor(245, 222, 179);
        public static readonly ArgbColor Color1351 = new ArgbColor(237, 230, 214);
        public static readonly ArgbColor Color1352 = new ArgbColor(230, 224, 212);
        /// <summary>
        /// All channels are 245, repeating Color226.
        /// </summary>
        public static readonly ArgbColor Color1353 = new ArgbColor(245, 245, 245);
        public static readonly ArgbColor Color1354 = new ArgbColor(162, 173, 208);
        public static readonly ArgbColor Color1355 = new ArgbColor(212, 112, 162);
        public static readonly ArgbColor Color1356 = new ArgbColor(255, 67, 164);
        public static readonly ArgbColor Color1357 = new ArgbColor(252, 108, 133);
        public static readonly ArgbColor Color1358 = new ArgbColor(253, 88, 0);
        public static readonly ArgbColor Color1359 = new ArgbColor(167, 85, 2);
        public static readonly ArgbColor Color1360 = new ArgbColor(114, 47, 55);
        public static readonly ArgbColor Color1361 = new ArgbColor(177, 18, 38);
        public static readonly ArgbColor Color1362 = new ArgbColor(103, 49, 71);
        public static readonly ArgbColor Color1363 = new ArgbColor(255, 0, 124);
        public static readonly ArgbColor Color1364 = new ArgbColor(160, 230, 255);
        public static readonly ArgbColor Color1365 = new ArgbColor(86, 136, 125);
        public static readonly ArgbColor Color1366 = new ArgbColor(201, 160, 220);
        /// <summary>
        /// Last of the five fields holding (193, 154, 107).
        /// </summary>
        public static readonly ArgbColor Color1367 = new ArgbColor(193, 154, 107);
        public static readonly ArgbColor Color1368 = new ArgbColor(115, 134, 120);
        public static readonly ArgbColor Color1369 = new ArgbColor(15, 77, 146);
        public static readonly ArgbColor Color1370 = new ArgbColor(28, 40, 65);
        /// <summary>
        /// Red and Green are both 255 and Blue is 0. Red and Green are equal, so swapping those two
        /// arguments would leave this preset unchanged.
        /// </summary>
        public static readonly ArgbColor Color1371 = new ArgbColor(255, 255, 0);
        public static readonly ArgbColor Color1372 = new ArgbColor(252, 232, 131);
        public static readonly ArgbColor Color1373 = new ArgbColor(239, 204, 0);
        public static readonly ArgbColor Color1374 = new ArgbColor(255, 211, 0);
        public static readonly ArgbColor Color1375 = new ArgbColor(254, 223, 0);
        /// <summary>
        /// Holds (255, 239, 0), repeating Color108.
        /// </summary>
        public static readonly ArgbColor Color1376 = new ArgbColor(255, 239, 0);
        public static readonly ArgbColor Color1377 = new ArgbColor(254, 254, 51);
        public static readonly ArgbColor Color1378 = new ArgbColor(154, 205, 50);
        public static readonly ArgbColor Color1379 = new ArgbColor(197, 227, 132);
        public static readonly ArgbColor Color1380 = new ArgbColor(48, 178, 26);
        public static readonly ArgbColor Color1381 = new ArgbColor(255, 174, 66);
        public static readonly ArgbColor Color1382 = new ArgbColor(255, 149, 5);
        public static readonly ArgbColor Color1383 = new ArgbColor(255, 240, 0);
        /// <summary>
        /// Holds (255, 247, 0), the same bytes as Color597.
        /// </summary>
        public static readonly ArgbColor Color1384 = new ArgbColor(255, 247, 0);
        public static readonly ArgbColor Color1385 = new ArgbColor(46, 80, 144);
        public static readonly ArgbColor Color1386 = new ArgbColor(0, 20, 168);
        public static readonly ArgbColor Color1387 = new ArgbColor(44, 22, 8);
        /// <summary>
        /// Last of the 1388 presets. A field appended after it is allocated during the same static
        /// initialization and is reachable only by its own name.
        /// </summary>
        public static readonly ArgbColor Color1388 = new ArgbColor(57, 167, 142);
    }
}
