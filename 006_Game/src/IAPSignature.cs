/*
 * Keeps one product signature entry, a sixteen-slot key array and a fixed identifier tuple as
 * static read-only fields, all filled once by the static constructor.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
class IAPSignature {
	internal static readonly List<(string idProduct,string idDetails,uint X,uint bytes)> Signature;
	internal static readonly uint[] Key;
	internal static readonly (string idManager,uint serial,uint ID) Game_Object=("GM_006",195271961,3336225925);
	[MethodImpl(MethodImplOptions.NoInlining)]
	static IAPSignature() {
		// Capacity one matches the single entry added below.
		Signature = new List<(string idProduct,string idDetails,uint X,uint bytes)>(1);
		Key = new uint[16];
		Signature.Add((
			"var_IAP_sceXZ_Cg8OG5aGeiG",
			"var_details_of_sceXZ_Cg8OG5aGeiG",
			62212899U,
			113U
		));
		Key[1]=0x00000000U;
		Key[2]=0x00000000U;
		Key[3]=0x00000000U;
		Key[4]=0x00000000U;
		Key[5]=0x00000000U;
		// Slots 8–10 and 12–14 repeat slots 0–2 and 3–5, and slots 11 and 15 are set on their own.
		Key[8]=Key[0];
		Key[9]=Key[1];
		Key[10]=Key[2];
		Key[11]=0x000;
		Key[12]=Key[3];
		Key[13]=Key[4];
		Key[14]=Key[5];
		Key[15]=0x000;
	}
}
