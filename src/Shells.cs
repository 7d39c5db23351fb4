using UnityEngine;
using System.Collections.Generic;
public class CharacterInformation : MonoBehaviour { public CharacterType _type; }
public class AutoFade : MonoBehaviour { public void SwitchModeSelectPanel(bool b, float f, UIPanel p){} }
public class Debuger { public static void Log(string s){} }
public class InternetChecker { public static InternetChecker Instance(){return null;} }
public class Protocol { public class ToClient { public class CheckVersion { public int responseCode; public string responseMessage; } } public class ToServer { public class CheckVersion : Packet.ISerializable { public byte[] GetBytes(){return null;} public int GetSize(){return 0;} } } }
public class WebServerManagerInstance : MonoBehaviour { public delegate void RequstDelegate(); public delegate void AnswerDelegate(object obj); public void Send(Protocol.ToServer.CheckVersion c){} public void AsyncProcess(RequstDelegate r, AnswerDelegate a){} }
