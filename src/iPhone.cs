/*
 * Wraps three native functions linked into the app. MedalShop passes the language as 1 for English
 * or 0 otherwise, and joins the ids into one comma-separated string, so ["a","b"] becomes "a,b".
 */
using UnityEngine;
using System.Runtime.InteropServices;
public class iPhone {
	[DllImport("__Internal")]
	extern static void admob(string idd) ; 
	[DllImport("__Internal")]
	extern static void medalShop(int b,string ids); 
	[DllImport("__Internal")]
	extern static int medalShopIsEnd();
	public static void Admob(string idd){
		admob(idd);
	}
	public static void MedalShop(bool englishh,string[] ids){
		int b=0;
		if(englishh){b=1;}
		string str=string.Empty;
		for(int i=0;i<ids.GetLength(0);i++){
			str=str+ids[i];
			if(i<ids.GetLength(0)-1){
				str=str+",";	
			}
		}
		medalShop(b,str);
	}
	public static int MedalShopIsEnd(){
		return medalShopIsEnd();
	}
}
