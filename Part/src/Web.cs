/*
 * Releases a fixed set of physics bodies when the scene starts by switching each one from
 * kinematic to simulated. If the device reports under 1000 MB of memory, the bodies are left as
 * the scene set them. The bodies come from inspector slots, copied into a temporary array of 67 or
 * 145 entries depending on whether the 68th slot is assigned.
 */
using UnityEngine;

public class Web : MonoBehaviour {
	/// <summary>
	/// Inspector slots gathered by position: r1 goes to index 0, r67 to index 66 and r145 to index
	/// 144. Slots r68 to r145 are read only when r68 is set.
	/// </summary>
	public Rigidbody r1;
	public Rigidbody r2;
	public Rigidbody r3;
	public Rigidbody r4;
	public Rigidbody r5;
	public Rigidbody r6;
	public Rigidbody r7;
	public Rigidbody r8;
	public Rigidbody r9;
	public Rigidbody r10;
	public Rigidbody r11;
	public Rigidbody r12;
	public Rigidbody r13;
	public Rigidbody r14;
	public Rigidbody r15;
	public Rigidbody r16;
	public Rigidbody r17;
	public Rigidbody r18;
	public Rigidbody r19;
	public Rigidbody r20;
	public Rigidbody r21;
	public Rigidbody r22;
	public Rigidbody r23;
	public Rigidbody r24;
	public Rigidbody r25;
	public Rigidbody r26;
	public Rigidbody r27;
	public Rigidbody r28;
	public Rigidbody r29;
	public Rigidbody r30;
	public Rigidbody r31;
	public Rigidbody r32;
	public Rigidbody r33;
	public Rigidbody r34;
	public Rigidbody r35;
	public Rigidbody r36;
	public Rigidbody r37;
	public Rigidbody r38;
	public Rigidbody r39;
	public Rigidbody r40;
	public Rigidbody r41;
	public Rigidbody r42;
	public Rigidbody r43;
	public Rigidbody r44;
	public Rigidbody r45;
	public Rigidbody r46;
	public Rigidbody r47;
	public Rigidbody r48;
	public Rigidbody r49;
	public Rigidbody r50;
	public Rigidbody r51;
	public Rigidbody r52;
	public Rigidbody r53;
	public Rigidbody r54;
	public Rigidbody r55;
	public Rigidbody r56;
	public Rigidbody r57;
	public Rigidbody r58;
	public Rigidbody r59;
	public Rigidbody r60;
	public Rigidbody r61;
	public Rigidbody r62;
	public Rigidbody r63;
	public Rigidbody r64;
	public Rigidbody r65;
	public Rigidbody r66;
	public Rigidbody r67;
	public Rigidbody r68;
	public Rigidbody r69;
	public Rigidbody r70;
	public Rigidbody r71;
	public Rigidbody r72;
	public Rigidbody r73;
	public Rigidbody r74;
	public Rigidbody r75;
	public Rigidbody r76;
	public Rigidbody r77;
	public Rigidbody r78;
	public Rigidbody r79;
	public Rigidbody r80;
	public Rigidbody r81;
	public Rigidbody r82;
	public Rigidbody r83;
	public Rigidbody r84;
	public Rigidbody r85;
	public Rigidbody r86;
	public Rigidbody r87;
	public Rigidbody r88;
	public Rigidbody r89;
	public Rigidbody r90;
	public Rigidbody r91;
	public Rigidbody r92;
	public Rigidbody r93;
	public Rigidbody r94;
	public Rigidbody r95;
	public Rigidbody r96;
	public Rigidbody r97;
	public Rigidbody r98;
	public Rigidbody r99;
	public Rigidbody r100;
	public Rigidbody r101;
	public Rigidbody r102;
	public Rigidbody r103;
	public Rigidbody r104;
	public Rigidbody r105;
	public Rigidbody r106;
	public Rigidbody r107;
	public Rigidbody r108;
	public Rigidbody r109;
	public Rigidbody r110;
	public Rigidbody r111;
	public Rigidbody r112;
	public Rigidbody r113;
	public Rigidbody r114;
	public Rigidbody r115;
	public Rigidbody r116;
	public Rigidbody r117;
	public Rigidbody r118;
	public Rigidbody r119;
	public Rigidbody r120;
	public Rigidbody r121;
	public Rigidbody r122;
	public Rigidbody r123;
	public Rigidbody r124;
	public Rigidbody r125;
	public Rigidbody r126;
	public Rigidbody r127;
	public Rigidbody r128;
	public Rigidbody r129;
	public Rigidbody r130;
	public Rigidbody r131;
	public Rigidbody r132;
	public Rigidbody r133;
	public Rigidbody r134;
	public Rigidbody r135;
	public Rigidbody r136;
	public Rigidbody r137;
	public Rigidbody r138;
	public Rigidbody r139;
	public Rigidbody r140;
	public Rigidbody r141;
	public Rigidbody r142;
	public Rigidbody r143;
	public Rigidbody r144;
	public Rigidbody r145;

	/// <summary>
	/// Runs once before the first frame. No reference to the array is kept afterwards, so later
	/// changes to these fields have no effect.
	/// </summary>
	void Start () 
	{
		// systemMemorySize is in megabytes, so a device reporting 512 returns here. In that case
		// every body keeps whatever kinematic setting the scene gave it.
		if (SystemInfo.systemMemorySize < 1000)
		{
			return;
		}
		// The base layout holds 67 bodies; an assigned r68 selects the larger 145-body layout.
		int len = 67;
		// Unity's object-to-bool conversion is false for an unassigned or destroyed reference, so
		// only a live r68 selects 145.
		if (r68)
		{
			len = 145;
		}
		
		// Sized to the count chosen above; indices 0 to 66 are filled in both layouts.
		Rigidbody[] rArray = new Rigidbody[len];
		rArray[0] = r1;
		rArray[1] = r2;
		rArray[2] = r3;
		rArray[3] = r4;
		rArray[4] = r5;
		rArray[5] = r6;
		rArray[6] = r7;
		rArray[7] = r8;
		rArray[8] = r9;
		rArray[9] = r10;
		rArray[10] = r11;
		rArray[11] = r12;
		rArray[12] = r13;
		rArray[13] = r14;
		rArray[14] = r15;
		rArray[15] = r16;
		rArray[16] = r17;
		rArray[17] = r18;
		rArray[18] = r19;
		rArray[19] = r20;
		rArray[20] = r21;
		rArray[21] = r22;
		rArray[22] = r23;
		rArray[23] = r24;
		rArray[24] = r25;
		rArray[25] = r26;
		rArray[26] = r27;
		rArray[27] = r28;
		rArray[28] = r29;
		rArray[29] = r30;
		rArray[30] = r31;
		rArray[31] = r32;
		rArray[32] = r33;
		rArray[33] = r34;
		rArray[34] = r35;
		rArray[35] = r36;
		rArray[36] = r37;
		rArray[37] = r38;
		rArray[38] = r39;
		rArray[39] = r40;
		rArray[40] = r41;
		rArray[41] = r42;
		rArray[42] = r43;
		rArray[43] = r44;
		rArray[44] = r45;
		rArray[45] = r46;
		rArray[46] = r47;
		rArray[47] = r48;
		rArray[48] = r49;
		rArray[49] = r50;
		rArray[50] = r51;
		rArray[51] = r52;
		rArray[52] = r53;
		rArray[53] = r54;
		rArray[54] = r55;
		rArray[55] = r56;
		rArray[56] = r57;
		rArray[57] = r58;
		rArray[58] = r59;
		rArray[59] = r60;
		rArray[60] = r61;
		rArray[61] = r62;
		rArray[62] = r63;
		rArray[63] = r64;
		rArray[64] = r65;
		rArray[65] = r66;
		rArray[66] = r67;

		// Only the larger layout copies r68 to r145 into indices 67 to 144. With 67 entries these
		// indices would be out of range.
		if (len == 145)
		{
			// r68 is both the first slot beyond the base layout and the switch tested above, so it
			// lands at index 67 whenever this block runs.
			rArray[67] = r68;
			rArray[68] = r69;
			rArray[69] = r70;
			rArray[70] = r71;
			rArray[71] = r72;
			rArray[72] = r73;
			rArray[73] = r74;
			rArray[74] = r75;
			rArray[75] = r76;
			rArray[76] = r77;
			rArray[77] = r78;
			rArray[78] = r79;
			rArray[79] = r80;
			rArray[80] = r81;
			rArray[81] = r82;
			rArray[82] = r83;
			rArray[83] = r84;
			rArray[84] = r85;
			rArray[85] = r86;
			rArray[86] = r87;
			rArray[87] = r88;
			rArray[88] = r89;
			rArray[89] = r90;
			rArray[90] = r91;
			rArray[91] = r92;
			rArray[92] = r93;
			rArray[93] = r94;
			rArray[94] = r95;
			rArray[95] = r96;
			rArray[96] = r97;
			rArray[97] = r98;
			rArray[98] = r99;
			rArray[99] = r100;
			rArray[100] = r101;
			rArray[101] = r102;
			rArray[102] = r103;
			rArray[103] = r104;
			rArray[104] = r105;
			rArray[105] = r106;
			rArray[106] = r107;
			rArray[107] = r108;
			rArray[108] = r109;
			rArray[109] = r110;
			rArray[110] = r111;
			rArray[111] = r112;
			rArray[112] = r113;
			rArray[113] = r114;
			rArray[114] = r115;
			rArray[115] = r116;
			rArray[116] = r117;
			rArray[117] = r118;
			rArray[118] = r119;
			rArray[119] = r120;
			rArray[120] = r121;
			rArray[121] = r122;
			rArray[122] = r123;
			rArray[123] = r124;
			rArray[124] = r125;
			rArray[125] = r126;
			rArray[126] = r127;
			rArray[127] = r128;
			rArray[128] = r129;
			rArray[129] = r130;
			rArray[130] = r131;
			rArray[131] = r132;
			rArray[132] = r133;
			rArray[133] = r134;
			rArray[134] = r135;
			rArray[135] = r136;
			rArray[136] = r137;
			rArray[137] = r138;
			rArray[138] = r139;
			rArray[139] = r140;
			rArray[140] = r141;
			rArray[141] = r142;
			rArray[142] = r143;
			rArray[143] = r144;
			rArray[144] = r145;
		}
		
		// Every slot in the array is dereferenced. With the 145 layout all of r1 to r145 must be
		// assigned, and with 67 all of r1 to r67. A gap throws partway through, leaving earlier
		// bodies released and later ones untouched.
		foreach (Rigidbody ri in rArray)
		{
			// Non-kinematic bodies are moved by the physics engine, so gravity and collisions act
			// on them from the next physics step.
			ri.isKinematic = false;
		}
	}
}
