/*
 * Applies a fixed one-byte substitution to messages, either directly or in a "New" form that first
 * inserts a randomly chosen control word from vettControlCript at a random position. The
 * constructor fills two 256-entry lookup tables, with fixed values or with the identity. Every
 * encrypt or decrypt method then replaces each byte b with vettCript[b] or vettDecript[b]. String
 * overloads split the input into lines, substitute each line's bytes and rejoin the pieces with a
 * line end after each one. The IsCripted methods guess whether text is already encrypted, by byte
 * range or by searching for an encrypted control word.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Seltefen.Common;

namespace Seltefen.Priv
{
    /// <summary>
    /// Holds one pair of substitution tables for its lifetime. Which tables it holds is chosen
    /// once, by the constructor argument.
    /// </summary>
    public class CriptCom
    {
        /// <summary>
        /// Only the string overloads CriptMsg and CriptMsgNew read this flag; when it is false they
        /// return their input unchanged. The other methods rely on the tables alone.
        /// </summary>
        private bool _isCript = false;
        /// <summary>
        /// Indexed directly by an input byte, so every value 0 to 255 has an entry and lookups can
        /// never go out of range.
        /// </summary>
        internal byte[] vettCript = new byte[256];
        /// <summary>
        /// Holds the reverse lookup used by every decrypt method; it must be filled in step with
        /// vettCript for round trips to restore the original bytes.
        /// </summary>
        internal byte[] vettDecript = new byte[256];

        /// <summary>
        /// Marker words for the "New" scheme: one is inserted into each message before
        /// substitution, and decryption and IsCriptedNew look for them. Reordering the list changes
        /// which word DecriptMsgNew removes first when several are present.
        /// </summary>
        internal string[] vettControlCript = {
               "Tiger", 
               "Sherman",
               "Leopard",
               "Hellcat",
               "Bassotto",
               "Hetzer",
               "Pershing",
               "Churchill",
               "Matilda",
               "Panther"
            };

        /// <summary>
        /// Tables are filled here and never refilled, so an instance cannot switch between
        /// encrypting and pass-through after construction.
        /// </summary>
        public CriptCom(bool SetCript)
        {
            SetCriptCom(SetCript);
        }

        /// <summary>
        /// Sets the flag and both tables together, so that the flag and the table contents always
        /// agree.
        /// </summary>
        private void SetCriptCom(bool isCript)
        {
            
            _isCript = isCript;

            // The true branch loads the two fixed tables. The false branch loads the identity,
            // under which every byte maps to itself.
            if (isCript)
            {
                // Fixed encryption table, one entry per possible byte. Decryption restores the
                // input only if vettDecript maps each value stored here back to its index, so any
                // change here needs the matching change below.
                vettCript[0] = 130;
                vettCript[1] = 1;
                vettCript[2] = 88;
                vettCript[3] = 34;
                vettCript[4] = 73;
                vettCript[5] = 150;
                vettCript[6] = 147;
                vettCript[7] = 50;
                vettCript[8] = 207;
                vettCript[9] = 212;
                vettCript[10] = 221;
                vettCript[11] = 95;
                vettCript[12] = 189;
                vettCript[13] = 13;
                vettCript[14] = 47;
                vettCript[15] = 89;
                vettCript[16] = 115;
                vettCript[17] = 29;
                vettCript[18] = 165;
                vettCript[19] = 171;
                vettCript[20] = 145;
                vettCript[21] = 4;
                vettCript[22] = 196;
                vettCript[23] = 38;
                vettCript[24] = 56;
                vettCript[25] = 0;
                vettCript[26] = 163;
                vettCript[27] = 119;
                vettCript[28] = 131;
                vettCript[29] = 107;
                vettCript[30] = 182;
                vettCript[31] = 86;
                vettCript[32] = 87;
                vettCript[33] = 188;
                vettCript[34] = 169;
                vettCript[35] = 124;
                vettCript[36] = 24;
                vettCript[37] = 143;
                vettCript[38] = 206;
                vettCript[39] = 244;
                vettCript[40] = 185;
                vettCript[41] = 216;
                vettCript[42] = 15;
                vettCript[43] = 146;
                vettCript[44] = 184;
                vettCript[45] = 66;
                vettCript[46] = 14;
                vettCript[47] = 250;
                vettCript[48] = 118;
                vettCript[49] = 26;
                vettCript[50] = 144;
                vettCript[51] = 132;
                vettCript[52] = 214;
                vettCript[53] = 219;
                vettCript[54] = 253;
                vettCript[55] = 126;
                vettCript[56] = 123;
                vettCript[57] = 108;
                vettCript[58] = 175;
                vettCript[59] = 60;
                vettCript[60] = 142;
                vettCript[61] = 37;
                vettCript[62] = 255;
                vettCript[63] = 31;
                vettCript[64] = 249;
                vettCript[65] = 202;
                vettCript[66] = 100;
                vettCript[67] = 246;
                vettCript[68] = 240;
                vettCript[69] = 94;
                vettCript[70] = 42;
                vettCript[71] = 155;
                vettCript[72] = 6;
                vettCript[73] = 194;
                vettCript[74] = 211;
                vettCript[75] = 201;
                vettCript[76] = 234;
                vettCript[77] = 90;
                vettCript[78] = 199;
                vettCript[79] = 139;
                vettCript[80] = 55;
                vettCript[81] = 134;
                vettCript[82] = 210;
                vettCript[83] = 79;
                vettCript[84] = 125;
                vettCript[85] = 128;
                vettCript[86] = 53;
                vettCript[87] = 30;
                vettCript[88] = 72;
                vettCript[89] = 137;
                vettCript[90] = 166;
                vettCript[91] = 109;
                vettCript[92] = 84;
                vettCript[93] = 227;
                vettCript[94] = 36;
                vettCript[95] = 215;
                vettCript[96] = 149;
                vettCript[97] = 101;
                vettCript[98] = 193;
                vettCript[99] = 252;
                vettCript[100] = 172;
                vettCript[101] = 43;
                vettCript[102] = 121;
                vettCript[103] = 25;
                vettCript[104] = 21;
                vettCript[105] = 33;
                vettCript[106] = 218;
                vettCript[107] = 45;
                vettCript[108] = 11;
                vettCript[109] = 197;
                vettCript[110] = 176;
                vettCript[111] = 40;
                vettCript[112] = 104;
                vettCript[113] = 117;
                vettCript[114] = 68;
                vettCript[115] = 141;
                vettCript[116] = 140;
                vettCript[117] = 77;
                vettCript[118] = 243;
                vettCript[119] = 9;
                vettCript[120] = 92;
                vettCript[121] = 181;
                vettCript[122] = 97;
                vettCript[123] = 248;
                vettCript[124] = 161;
                vettCript[125] = 153;
                vettCript[126] = 159;
                vettCript[127] = 58;
                vettCript[128] = 160;
                vettCript[129] = 224;
                vettCript[130] = 80;
                vettCript[131] = 230;
                vettCript[132] = 122;
                vettCript[133] = 99;
                vettCript[134] = 192;
                vettCript[135] = 237;
                vettCript[136] = 228;
                vettCript[137] = 51;
                vettCript[138] = 39;
                vettCript[139] = 105;
                vettCript[140] = 209;
                vettCript[141] = 16;
                vettCript[142] = 162;
                vettCript[143] = 129;
                vettCript[144] = 254;
                vettCript[145] = 225;
                vettCript[146] = 52;
                vettCript[147] = 81;
                vettCript[148] = 170;
                vettCript[149] = 19;
                vettCript[150] = 133;
                vettCript[151] = 174;
                vettCript[152] = 74;
                vettCript[153] = 54;
                vettCript[154] = 103;
                vettCript[155] = 242;
                vettCript[156] = 44;
                vettCript[157] = 76;
                vettCript[158] = 178;
                vettCript[159] = 91;
                vettCript[160] = 195;
                vettCript[161] = 78;
                vettCript[162] = 173;
                vettCript[163] = 5;
                vettCript[164] = 62;
                vettCript[165] = 98;
                vettCript[166] = 2;
                vettCript[167] = 18;
                vettCript[168] = 65;
                vettCript[169] = 158;
                vettCript[170] = 208;
                vettCript[171] = 220;
                vettCript[172] = 217;
                vettCript[173] = 198;
                vettCript[174] = 177;
                vettCript[175] = 116;
                vettCript[176] = 151;
                vettCript[177] = 135;
                vettCript[178] = 83;
                vettCript[179] = 27;
                vettCript[180] = 157;
                vettCript[181] = 113;
                vettCript[182] = 156;
                vettCript[183] = 111;
                vettCript[184] = 59;
                vettCript[185] = 10;
                vettCript[186] = 32;
                vettCript[187] = 70;
                vettCript[188] = 17;
                vettCript[189] = 82;
                vettCript[190] = 241;
                vettCript[191] = 49;
                vettCript[192] = 20;
                vettCript[193] = 200;
                vettCript[194] = 190;
                vettCript[195] = 3;
                vettCript[196] = 61;
                vettCript[197] = 247;
                vettCript[198] = 164;
                vettCript[199] = 236;
                vettCript[200] = 204;
                vettCript[201] = 167;
                vettCript[202] = 251;
                vettCript[203] = 69;
                vettCript[204] = 22;
                vettCript[205] = 48;
                vettCript[206] = 213;
                vettCript[207] = 67;
                vettCript[208] = 35;
                vettCript[209] = 114;
                vettCript[210] = 23;
                vettCript[211] = 203;
                vettCript[212] = 245;
                vettCript[213] = 148;
                vettCript[214] = 154;
                vettCript[215] = 187;
                vettCript[216] = 235;
                vettCript[217] = 71;
                vettCript[218] = 233;
                vettCript[219] = 138;
                vettCript[220] = 63;
                vettCript[221] = 64;
                vettCript[222] = 191;
                vettCript[223] = 75;
                vettCript[224] = 222;
                vettCript[225] = 180;
                vettCript[226] = 112;
                vettCript[227] = 120;
                vettCript[228] = 85;
                vettCript[229] = 231;
                vettCript[230] = 96;
                vettCript[231] = 232;
                vettCript[232] = 168;
                vettCript[233] = 106;
                vettCript[234] = 46;
                vettCript[235] = 28;
                vettCript[236] = 152;
                vettCript[237] = 127;
                vettCript[238] = 205;
                vettCript[239] = 136;
                vettCript[240] = 238;
                vettCript[241] = 186;
                vettCript[242] = 223;
                vettCript[243] = 110;
                vettCript[244] = 226;
                vettCript[245] = 8;
                vettCript[246] = 7;
                vettCript[247] = 102;
                vettCript[248] = 12;
                vettCript[249] = 239;
                vettCript[250] = 93;
                vettCript[251] = 179;
                vettCript[252] = 183;
                vettCript[253] = 41;
                vettCript[254] = 57;
                vettCript[255] = 229;

                // Fixed decryption table, looked up by the encrypted byte; keep it paired entry
                // for entry with vettCript above.
                vettDecript[0] = 25;
                vettDecript[1] = 1;
                vettDecript[2] = 166;
                vettDecript[3] = 195;
                vettDecript[4] = 21;
                vettDecript[5] = 163;
                vettDecript[6] = 72;
                vettDecript[7] = 246;
                vettDecript[8] = 245;
                vettDecript[9] = 119;
                vettDecript[10] = 185;
                vettDecript[11] = 108;
                vettDecript[12] = 248;
                vettDecript[13] = 13;
                vettDecript[14] = 46;
                vettDecript[15] = 42;
                vettDecript[16] = 141;
                vettDecript[17] = 188;
                vettDecript[18] = 167;
                vettDecript[19] = 149;
                vettDecript[20] = 192;
                vettDecript[21] = 104;
                vettDecript[22] = 204;
                vettDecript[23] = 210;
                vettDecript[24] = 36;
                vettDecript[25] = 103;
                vettDecript[26] = 49;
                vettDecript[27] = 179;
                vettDecript[28] = 235;
                vettDecript[29] = 17;
                vettDecript[30] = 87;
                vettDecript[31] = 63;
                vettDecript[32] = 186;
                vettDecript[33] = 105;
                vettDecript[34] = 3;
                vettDecript[35] = 208;
                vettDecript[36] = 94;
                vettDecript[37] = 61;
                vettDecript[38] = 23;
                vettDecript[39] = 138;
                vettDecript[40] = 111;
                vettDecript[41] = 253;
                vettDecript[42] = 70;
                vettDecript[43] = 101;
                vettDecript[44] = 156;
                vettDecript[45] = 107;
                vettDecript[46] = 234;
                vettDecript[47] = 14;
                vettDecript[48] = 205;
                vettDecript[49] = 191;
                vettDecript[50] = 7;
                vettDecript[51] = 137;
                vettDecript[52] = 146;
                vettDecript[53] = 86;
                vettDecript[54] = 153;
                vettDecript[55] = 80;
                vettDecript[56] = 24;
                vettDecript[57] = 254;
                vettDecript[58] = 127;
                vettDecript[59] = 184;
                vettDecript[60] = 59;
                vettDecript[61] = 196;
                vettDecript[62] = 164;
                vettDecript[63] = 220;
                vettDecript[64] = 221;
                vettDecript[65] = 168;
                vettDecript[66] = 45;
                vettDecript[67] = 207;
                vettDecript[68] = 114;
                vettDecript[69] = 203;
                vettDecript[70] = 187;
                vettDecript[71] = 217;
                vettDecript[72] = 88;
                vettDecript[73] = 4;
                vettDecript[74] = 152;
                vettDecript[75] = 223;
                vettDecript[76] = 157;
                vettDecript[77] = 117;
                vettDecript[78] = 161;
                vettDecript[79] = 83;
                vettDecript[80] = 130;
                vettDecript[81] = 147;
                vettDecript[82] = 189;
                vettDecript[83] = 178;
                vettDecript[84] = 92;
                vettDecript[85] = 228;
                vettDecript[86] = 31;
                vettDecript[87] = 32;
                vettDecript[88] = 2;
                vettDecript[89] = 15;
                vettDecript[90] = 77;
                vettDecript[91] = 159;
                vettDecript[92] = 120;
                vettDecript[93] = 250;
                vettDecript[94] = 69;
                vettDecript[95] = 11;
                vettDecript[96] = 230;
                vettDecript[97] = 122;
                vettDecript[98] = 165;
                vettDecript[99] = 133;
                vettDecript[100] = 66;
                vettDecript[101] = 97;
                vettDecript[102] = 247;
                vettDecript[103] = 154;
                vettDecript[104] = 112;
                vettDecript[105] = 139;
                vettDecript[106] = 233;
                vettDecript[107] = 29;
                vettDecript[108] = 57;
                vettDecript[109] = 91;
                vettDecript[110] = 243;
                vettDecript[111] = 183;
                vettDecript[112] = 226;
                vettDecript[113] = 181;
                vettDecript[114] = 209;
                vettDecript[115] = 16;
                vettDecript[116] = 175;
                vettDecript[117] = 113;
                vettDecript[118] = 48;
                vettDecript[119] = 27;
                vettDecript[120] = 227;
                vettDecript[121] = 102;
                vettDecript[122] = 132;
                vettDecript[123] = 56;
                vettDecript[124] = 35;
                vettDecript[125] = 84;
                vettDecript[126] = 55;
                vettDecript[127] = 237;
                vettDecript[128] = 85;
                vettDecript[129] = 143;
                vettDecript[130] = 0;
                vettDecript[131] = 28;
                vettDecript[132] = 51;
                vettDecript[133] = 150;
                vettDecript[134] = 81;
                vettDecript[135] = 177;
                vettDecript[136] = 239;
                vettDecript[137] = 89;
                vettDecript[138] = 219;
                vettDecript[139] = 79;
                vettDecript[140] = 116;
                vettDecript[141] = 115;
                vettDecript[142] = 60;
                vettDecript[143] = 37;
                vettDecript[144] = 50;
                vettDecript[145] = 20;
                vettDecript[146] = 43;
                vettDecript[147] = 6;
                vettDecript[148] = 213;
                vettDecript[149] = 96;
                vettDecript[150] = 5;
                vettDecript[151] = 176;
                vettDecript[152] = 236;
                vettDecript[153] = 125;
                vettDecript[154] = 214;
                vettDecript[155] = 71;
                vettDecript[156] = 182;
                vettDecript[157] = 180;
                vettDecript[158] = 169;
                vettDecript[159] = 126;
                vettDecript[160] = 128;
                vettDecript[161] = 124;
                vettDecript[162] = 142;
                vettDecript[163] = 26;
                vettDecript[164] = 198;
                vettDecript[165] = 18;
                vettDecript[166] = 90;
                vettDecript[167] = 201;
                vettDecript[168] = 232;
                vettDecript[169] = 34;
                vettDecript[170] = 148;
                vettDecript[171] = 19;
                vettDecript[172] = 100;
                vettDecript[173] = 162;
                vettDecript[174] = 151;
                vettDecript[175] = 58;
                vettDecript[176] = 110;
                vettDecript[177] = 174;
                vettDecript[178] = 158;
                vettDecript[179] = 251;
                vettDecript[180] = 225;
                vettDecript[181] = 121;
                vettDecript[182] = 30;
                vettDecript[183] = 252;
                vettDecript[184] = 44;
                vettDecript[185] = 40;
                vettDecript[186] = 241;
                vettDecript[187] = 215;
                vettDecript[188] = 33;
                vettDecript[189] = 12;
                vettDecript[190] = 194;
                vettDecript[191] = 222;
                vettDecript[192] = 134;
                vettDecript[193] = 98;
                vettDecript[194] = 73;
                vettDecript[195] = 160;
                vettDecript[196] = 22;
                vettDecript[197] = 109;
                vettDecript[198] = 173;
                vettDecript[199] = 78;
                vettDecript[200] = 193;
                vettDecript[201] = 75;
                vettDecript[202] = 65;
                vettDecript[203] = 211;
                vettDecript[204] = 200;
                vettDecript[205] = 238;
                vettDecript[206] = 38;
                vettDecript[207] = 8;
                vettDecript[208] = 170;
                vettDecript[209] = 140;
                vettDecript[210] = 82;
                vettDecript[211] = 74;
                vettDecript[212] = 9;
                vettDecript[213] = 206;
                vettDecript[214] = 52;
                vettDecript[215] = 95;
                vettDecript[216] = 41;
                vettDecript[217] = 172;
                vettDecript[218] = 106;
                vettDecript[219] = 53;
                vettDecript[220] = 171;
                vettDecript[221] = 10;
                vettDecript[222] = 224;
                vettDecript[223] = 242;
                vettDecript[224] = 129;
                vettDecript[225] = 145;
                vettDecript[226] = 244;
                vettDecript[227] = 93;
                vettDecript[228] = 136;
                vettDecript[229] = 255;
                vettDecript[230] = 131;
                vettDecript[231] = 229;
                vettDecript[232] = 231;
                vettDecript[233] = 218;
                vettDecript[234] = 76;
                vettDecript[235] = 216;
                vettDecript[236] = 199;
                vettDecript[237] = 135;
                vettDecript[238] = 240;
                vettDecript[239] = 249;
                vettDecript[240] = 68;
                vettDecript[241] = 190;
                vettDecript[242] = 155;
                vettDecript[243] = 118;
                vettDecript[244] = 39;
                vettDecript[245] = 212;
                vettDecript[246] = 67;
                vettDecript[247] = 197;
                vettDecript[248] = 123;
                vettDecript[249] = 64;
                vettDecript[250] = 47;
                vettDecript[251] = 202;
                vettDecript[252] = 99;
                vettDecript[253] = 54;
                vettDecript[254] = 144;
                vettDecript[255] = 62;
            }
            else
            {
                // Identity mapping, e.g. byte 65 maps to 65 in both tables. The byte-level methods
                // then return copies equal to their input, and IsCriptedNew would match control
                // words that appear in plain text.
                for (int i = 0; i < vettCript.Length; i++)
                {
                    vettCript[i] = ((Byte)i);
                    vettDecript[i] = ((Byte)i);
                }
            }


        }

        /// <summary>
        /// A byte argument is always within 0 to 255, so this single lookup cannot throw.
        /// </summary>
        public byte VettCript(byte id)
        {
            return vettCript[id];
        }
        /// <summary>
        /// Same single lookup as VettCript, but against the decryption table.
        /// </summary>
        public byte VettDecript(byte id)
        {
            return vettDecript[id];
        }

        /// <summary>
        /// Returns msg unchanged when the instance was built without encryption. Otherwise it
        /// rebuilds the text line by line, so the result ends with a line end even if msg did not.
        /// </summary>
        public string CriptMsg(string msg)
        {
            String mscrip = msg;
            if (_isCript)
            {

                // Splitting on Environment.NewLine and on a bare "\n" handles both line-end
                // styles. An empty msg or a trailing line end yields an empty piece, which still
                // gets its own line end in the output.
                String[] sottomsg = msg.Split(new String[] { Environment.NewLine, "\n" }, StringSplitOptions.None);
                StringBuilder sb = new StringBuilder();
                foreach (var VARIABLE in sottomsg)
                {
                    // Each line goes through SELTEFENConvert to bytes, through the byte overload
                    // for substitution, and back through SELTEFENConvert to text. Every piece is
                    // followed by Environment.NewLine, so "a\nb" becomes two encoded lines, each
                    // terminated.
                    sb.Append(SELTEFENConvert.ByteArrayToSingleLineString(CriptMsg(SELTEFENConvert.StringToByteArray(VARIABLE))) + Environment.NewLine);
                }

                mscrip = sb.ToString();

            }
            return mscrip;
        }
        /// <summary>
        /// Substitutes byte by byte into a new array of the same length, leaving the caller's array
        /// untouched. It ignores the flag; with identity tables the output equals the input. An
        /// empty array gives an empty array.
        /// </summary>
        public Byte[] CriptMsg(Byte[] msg)
        {
            Byte[] msgcript = new byte[msg.Length];
            for (int n = 0; n < msg.Length; n++)
            {
                msgcript[n] = vettCript[msg[n]];
            }
            return msgcript;
        }


        /// <summary>
        /// Unlike CriptMsg, this always runs the per-line conversion, whatever the flag. Each line
        /// is read with SELTEFENConvert.StringHexToArrByte and written back with ByteArrayToString.
        /// </summary>
        public String DecriptMsg(string msg)
        {
            String mscrip = msg;
            {

                // Uses the same split as CriptMsg, so the line structure written by CriptMsg is
                // split back into the same pieces. Its trailing empty piece still produces an
                // extra line end here.
                String[] sottomsg = msg.Split(new String[] { Environment.NewLine, "\n" }, StringSplitOptions.None);
                StringBuilder sb = new StringBuilder();
                foreach (var VARIABLE in sottomsg)
                {
                    // Every piece, empty ones included, is converted, decrypted and followed by
                    // Environment.NewLine.
                    sb.Append(SELTEFENConvert.ByteArrayToString(DecriptMsg(SELTEFENConvert.StringHexToArrByte(VARIABLE))) + Environment.NewLine);
                }

                mscrip = sb.ToString();

            }
            return mscrip;
        }

        /// <summary>
        /// Mirror of the byte CriptMsg, looking up vettDecript. It also ignores the flag and
        /// returns a new array of equal length.
        /// </summary>
        public Byte[] DecriptMsg(Byte[] msg)
        {
            byte[] msgdecript = new byte[msg.Length];
            for (int n = 0; n < msg.Length; n++)
            {
                msgdecript[n] = vettDecript[msg[n]];
            }
            return msgdecript;
        }

        /// <summary>
        /// Gives a quick rejection on character content, then decides from the byte-level test
        /// applied to each non-empty line.
        /// </summary>
        public bool IsCripted(String msg)
        {
            // Any '=' or any of the letters i, o, u, g, h or z, in either case, makes the text
            // count as not encrypted before any parsing is done.
            if (msg.Contains('=') || msg.ToLower().Contains('i') || msg.ToLower().Contains('o') || msg.ToLower().Contains('u') || msg.ToLower().Contains('g') || msg.ToLower().Contains('h') || msg.ToLower().Contains('z') )
                return false;
            // Same line split as the encrypt and decrypt methods, so each line is tested on its
            // own.
            String[] sottomsg = msg.Split(new String[] { Environment.NewLine, "\n" }, StringSplitOptions.None);
            bool b = false;
            foreach (var VARIABLE in sottomsg)
            {
                if (VARIABLE != null && VARIABLE != String.Empty)
                {
                    // Once a line has tested true, the loop stops at the next non-empty line,
                    // before b can be overwritten. The result is therefore true when any non-empty
                    // line tests true, and false otherwise.
                    if (b)
                        break;
                    // Each line is parsed with StringHexToArrByte and passed to the byte overload
                    // below.
                    b = IsCripted(SELTEFENConvert.StringHexToArrByte(VARIABLE));
                }
            }

            return b;


        }

        /// <summary>
        /// Returns false for null or empty input. Otherwise it returns true as soon as one byte
        /// falls in the tested range.
        /// </summary>
        public bool IsCripted(Byte[] msg)
        {
            bool ret = false;
            if (msg != null)
            {
                foreach (var VARIABLE in msg)
                {
                    // The range is inclusive: 176 and 240 both count as encrypted, while 175 and
                    // 241 do not.
                    if (VARIABLE >= 176 && VARIABLE <= 240)
                    {
                        ret = true;
                        break;
                    }
                }
            }
            return ret;

        }

        //NUOVO METODO DI CRIPT
        public String CriptMsgNew(String msg)
        {
            // Both the control word and its position are drawn at random, so encrypting the same
            // text twice can give different results.
            Random rnd = new Random();
            
            String mscrip = msg;
            if (_isCript)
            {
                StringBuilder sb = new StringBuilder();
                // Picks an index from 0 to vettControlCript.Length - 1, so any of the listed words
                // can be chosen.
                int nmCode = rnd.Next(vettControlCript.Length);
                // Next(n) returns a value from 0 to n - 1, so for "ABC" the word goes before A, B
                // or C, never after the last character. For an empty msg, Next(0) returns 0 and
                // the result is the control word alone.
                int nmPos = rnd.Next(msg.Length);

                // The word is inserted before splitting into lines, so it lands in exactly one
                // line of the output.
                msg = msg.Insert(nmPos, vettControlCript[nmCode]);

                // Same line split as CriptMsg. Each piece is encrypted separately and followed by
                // Environment.NewLine.
                String[] sottomsg = msg.Split(new String[] { Environment.NewLine, "\n" }, StringSplitOptions.None);
                
                foreach (var VARIABLE in sottomsg)
                {
                    // Each char is cast to one byte, so a char above 255 keeps only its low 8
                    // bits. The line then has exactly one byte per char.
                    Byte[] vetmsg = VARIABLE.Select(c => (byte)c).ToArray();
                    vetmsg = CriptMsgNew(vetmsg, true);
                    // Bytes are turned back into chars 0 to 255 one to one, rather than through
                    // any text encoding, so the output may contain control characters.
                    String nmsg = new string(vetmsg.Select(x => (char)x).ToArray());

                    sb.Append(nmsg + Environment.NewLine);
                }

                mscrip = sb.ToString();

            }
            return mscrip;
        }
        /// <summary>
        /// Plain table substitution into a new array. The bool argument is unused and only
        /// separates this overload from the public one, which inserts a control word.
        /// </summary>
        private Byte[] CriptMsgNew(Byte[] msg, bool singolo)
        {
            Byte[] msgcript = new byte[msg.Length];

            for (int n = 0; n < msg.Length; n++)
            {
                msgcript[n] = vettCript[msg[n]];
            }
            return msgcript;
        }
        /// <summary>
        /// Byte version of CriptMsgNew without line handling, and it does not check the flag. An
        /// empty array gets the control word alone, because Next(0) returns 0.
        /// </summary>
        public Byte[] CriptMsgNew(Byte[] msg)
        {
            Random rnd = new Random();
            int nmCode = rnd.Next(vettControlCript.Length);
            // As in the string version, the insertion point ranges from 0 to Length - 1, so the
            // word always precedes at least one original byte when msg is non-empty.
            int nmPos = rnd.Next(msg.Length);

            List<byte> s = msg.ToList();
            // Each char of the control word is cast to one byte, so the inserted bytes are its
            // character codes. The caller's array is copied into the list first and is not
            // changed.
            s.InsertRange(nmPos, vettControlCript[nmCode].Select(x=> (byte)x).ToList());

            return CriptMsgNew(s.ToArray(), true);
        }

        /// <summary>
        /// Decrypts every non-empty line and then removes the control word. It ignores the flag, so
        /// with identity tables it only strips control words and line structure.
        /// </summary>
        public String DecriptMsgNew(String msg)
        {
            StringBuilder sb = new StringBuilder();
            String mscrip = string.Empty;
            
            String[] sottomsg = msg.Split(new String[] { Environment.NewLine, "\n" }, StringSplitOptions.None);

            foreach (var VARIABLE in sottomsg)
            {
                // Empty pieces are skipped, so blank lines and the piece after a final line end
                // disappear from the result.
                if (VARIABLE != string.Empty)
                {
                    Byte[] vetmsg = VARIABLE.Select(c => (byte)c).ToArray();
                    vetmsg = DecriptMsgNew(vetmsg, true);
                    String nmsg = new string(vetmsg.Select(x => (char)x).ToArray());

                    // Kept lines are joined with "\n", not Environment.NewLine, so the result's
                    // line ends can differ from those written by CriptMsgNew.
                    mscrip += nmsg + "\n";

                }
            }
            // Words are tried in list order. Only the first one found is removed, and the method
            // returns at once.
            foreach (String vs in vettControlCript)
            {
                if (mscrip.Contains(vs))
                {
                    // Replace removes every occurrence of that word in the decoded text, not just
                    // the inserted one. If no listed word is found, the decoded text is returned
                    // as it is.
                    sb.Append(mscrip.Replace(vs, String.Empty));
                    return sb.ToString();
                }
            }


            return mscrip;
        }
        /// <summary>
        /// Table lookup through vettDecript into a new array. The bool argument only distinguishes
        /// this overload from the public one.
        /// </summary>
        private Byte[] DecriptMsgNew(Byte[] msg, bool singolo)
        {
            Byte[] msgdecript = new byte[msg.Length];
            for (int n = 0; n < msg.Length; n++)
            {
                msgdecript[n] = vettDecript[msg[n]];
            }

            return msgdecript;
        }
        /// <summary>
        /// Byte version of DecriptMsgNew with no line splitting. The result can be shorter than msg
        /// by the length of the removed word.
        /// </summary>
        public Byte[] DecriptMsgNew(Byte[] msg)
        {
            // Decrypted bytes become chars 0 to 255 one to one, so the string search below
            // compares raw byte values.
            String nmsg = new string(DecriptMsgNew(msg, true).Select(x => (char)x).ToArray());

            String nmsg2 = nmsg;

            // As in the string version, the first listed word found wins, and all of its
            // occurrences are removed.
            foreach (String vs in vettControlCript)
            {
                if (nmsg.Contains(vs))
                {
                    nmsg2 = nmsg.Replace(vs, String.Empty);
                    break;
                }
            }
            // Chars are cast back to bytes. Every char here came from a byte, so no value is
            // truncated.
            return nmsg2.Select(i => (byte)i).ToArray();
        }

        /// <summary>
        /// Decides by searching the text for the encrypted form of each control word. No line
        /// splitting or decryption is done.
        /// </summary>
        public bool IsCriptedNew(String msg)
        {
            // An empty string returns false before the encrypted words are built.
            if(msg == String.Empty)
                return false;

            List<String> lst = new List<string>();

            foreach(var vs in vettControlCript)
            {
                // Encrypted forms are rebuilt from the tables on every call. A word appears in the
                // result only if the substitution of all its bytes occurs contiguously in msg.
                lst.Add(new string(CriptMsgNew(vs.Select(c => (byte)c).ToArray(), true).Select(x => (char)x).ToArray()));
            }

            foreach(String vs in lst)
            {
                if(msg.Contains(vs))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Byte version of IsCriptedNew, using a sliding comparison instead of a string search. It
        /// returns false for null input.
        /// </summary>
        public bool IsCriptedNew(Byte[] msg)
        {
            if (msg == null)
                return false;

            // Each control word is encrypted with the private overload and looked for at every
            // possible offset.
            for(int n = 0; n < vettControlCript.Count(); n++)
            {
                Byte[] cmnewVal = CriptMsgNew(vettControlCript[n].Select(c => (byte)c).ToArray(), true).ToArray();

                // Offsets run from 0 to msg length minus word length inclusive. For a 10-byte msg
                // and a 5-byte word that is offsets 0 to 5; if the word is longer than msg, no
                // offset is checked.
                for(int nposw = 0; nposw <= (msg.Count() - cmnewVal.Count()); nposw++)
                {
                    bool bwaverule = false;

                    // The flag is reset for each offset. It is set only after a byte matches, and
                    // cleared with an early exit on the first mismatch.
                    for (int nposn = 0; nposn < cmnewVal.Count(); nposn++)
                    {
                        if (!msg[nposw + nposn].Equals(cmnewVal[nposn]))
                        {
                            bwaverule = false;
                            break;
                        }

                        // The flag stays true only when every byte of the word matched at this
                        // offset, which is the condition checked right after the loop.
                        bwaverule = true;

                        
                    }

                    if (bwaverule)
                        return bwaverule;
                }
            }

            return false;
        }
    }
}
