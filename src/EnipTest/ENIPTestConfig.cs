/*
 * Keeps the program's settings in one shared static instance that the rest of the code reads
 * through source. Load fills a fresh instance from a per-user registry key and then publishes it.
 * Save deletes that key tree and writes every field of source back to it. Clone deep-copies source
 * through binary serialization, so an edited copy leaves source untouched until it is assigned
 * back.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace EnipTest
{

[Serializable]
[DataContract]
  public class ENIPTestConfig
  {
    public string language;
    public string pass;
    //--- Connection -------
    public ConnectType connect;
    public bool autoscan;
    public string ethInterface;
    public EthConnectType ethConnectType;
    public string ip;
    public string com;
    public int comSpeed;
    public ComParity comParity;
    public int modbusAddr;
    public uint modbusTimeout;
    public uint addTimeout;
    //--- Current page -----
    public int currentPage;
    public string lastMAC;
    public string lastDevice;
    public string lastSN;
    public bool logOn;

    public EnipTest.Controls.GraphTab.Config graph;

    /// <summary>
    /// Save and Clone read this instance, and Load replaces it.
    /// </summary>
    public static ENIPTestConfig source = new ENIPTestConfig();

    /// <summary>
    /// The fields not set here keep the CLR defaults (0, false, first enum member). If the registry
    /// key is absent, comSpeed stays 0, unlike the 19200 that Load falls back to when the key
    /// exists.
    /// </summary>
    public ENIPTestConfig ()
    {
      language = Locale.GetDefaultLanguage ();
      pass = "admin";
      ip = "192.168.0.10";
      com = "COM1";
      ethInterface = "";
      lastMAC = "00-00-00-00-00-01";
      lastSN = "1";
      lastDevice = "";
      graph = new EnipTest.Controls.GraphTab.Config ();
    }
    

    /// <summary>
    /// Always replaces source with a fresh object, so a reference to the old source no longer sees
    /// loaded values. Without the key, constructor defaults stay.
    /// </summary>
    public static void Load ()
    {
      ENIPTestConfig cfg;
      cfg = new ENIPTestConfig ();
      RegistryKey rk;
      rk = Registry.CurrentUser.OpenSubKey ("SOFTWARE\\IXSANIX\\ENIP Test");
      if (rk != null) {
        // Any failed cast, such as a value stored with an unexpected registry type, jumps to the
        // empty catch. The fields read before it keep their loaded values, and the rest keep
        // constructor defaults.
        try {
          cfg.language = (string) rk.GetValue ("Language", Locale.GetDefaultLanguage ());
          cfg.pass = (string) rk.GetValue ("Pass", "admin");
          //--- Connection ---------------
          cfg.connect = (ConnectType) rk.GetValue ("Connect", ConnectType.USB);
          // Booleans are stored as DWORD 0/1 by Save, and any nonzero value reads as true.
          cfg.autoscan = ((int)rk.GetValue ("AutoScan", 0)) != 0;
          cfg.ethInterface = (string) rk.GetValue ("Interface", "");
          cfg.ethConnectType = (EthConnectType) rk.GetValue ("EthConnectType", EthConnectType.HTTP);
          cfg.ip = (string) rk.GetValue ("IP", "192.168.0.10");
          cfg.com = (string) rk.GetValue ("COM", "COM1");
          cfg.comSpeed = (int) rk.GetValue ("ComSpeed", 19200);
          cfg.comParity = (ComParity) rk.GetValue ("ComParity", ComParity.Even);
          cfg.modbusAddr = (int) rk.GetValue ("ModbusAddr", 1);
          // Convert.ToUInt32 accepts a boxed number or numeric text, whereas a direct (uint) unbox
          // would throw on the int default or on a non-uint stored value.
          cfg.modbusTimeout = Convert.ToUInt32 (rk.GetValue ("ModbusTimeout", 0));
          cfg.addTimeout = Convert.ToUInt32 (rk.GetValue ("AddTimeout", 0));
          //--- Current page -------------
          cfg.currentPage = (int) rk.GetValue ("CurrentPage", 0);
          cfg.lastMAC = (string) rk.GetValue ("LastMAC", "00-00-00-00-00-01");
          cfg.lastDevice = (string) rk.GetValue ("LastDevice", "");
          cfg.lastSN = (string) rk.GetValue ("LastSN", "1");
          //--- Graph Tab ----------------
          for (int i = 0; i < 6; i++)
            cfg.graph.showCurve [i] = (((int)rk.GetValue ("ShowCurve"+i, 1)) != 0);
          // The counts 6 and 4 must match the loops in Save and the array lengths in the graph
          // config, or values are lost or an index throws.
          for (int i = 0; i < 4; i++)
            cfg.graph.showMeters [i] = (((int)rk.GetValue ("ShowMeters"+i, 1)) != 0);
          // The fallback is whatever type the graph config constructor set, so a missing value
          // leaves that default.
          cfg.graph.type = (string)rk.GetValue ("CurrentGraph", cfg.graph.type);
          cfg.graph.filter0Hz = (((int)rk.GetValue ("FilterConst", 1)) != 0);
          cfg.graph.showLegend = (((int)rk.GetValue ("GraphLegend", 1)) != 0);
          cfg.graph.rotateVectors = (((int)rk.GetValue ("RotateVectors", 0)) != 0);
          cfg.graph.updateTime = (int) rk.GetValue ("UpdateTime", 0);
          rk.Close ();
        }
        catch {}
      }
      // This is reached whether reading finished or stopped in the catch, so a partly read object
      // can still become source.
      ENIPTestConfig.source = cfg;
    }

    public static void Save ()
    {
      ENIPTestConfig cfg;
      cfg = ENIPTestConfig.source;
      RegistryKey rk = null;
      //--- Remove old registry tree ---
      try {
        rk = Registry.CurrentUser.CreateSubKey ("SOFTWARE\\IXSANIX");
        // Clearing the whole tree first removes value names that this version no longer writes.
        // The false argument suppresses the exception when the subtree is absent.
        rk.DeleteSubKeyTree ("ENIP Test", false);
        rk.Close ();
      }
      catch (Exception) {}
      //--- Create registry tree -------
      try {
        // CreateSubKey opens the key writable and creates it if needed. Each SetValue below then
        // recreates one value under the same name that Load reads.
        rk = Registry.CurrentUser.CreateSubKey ("SOFTWARE\\IXSANIX\\ENIP Test");
        rk.SetValue ("Language", cfg.language);
        rk.SetValue ("Pass", cfg.pass);
        //--- Connection -------------------
        rk.SetValue ("Connect", (int) cfg.connect);
        // Bools become DWORD 1/0 here, and Load maps any nonzero value back to true.
        rk.SetValue ("AutoScan", cfg.autoscan ? 1 : 0);
        rk.SetValue ("Interface", cfg.ethInterface);
        rk.SetValue ("EthConnectType", (int) cfg.ethConnectType);
        rk.SetValue ("IP", cfg.ip);
        rk.SetValue ("COM", cfg.com);
        rk.SetValue ("ComSpeed", cfg.comSpeed);
        rk.SetValue ("ComParity", (int) cfg.comParity);
        rk.SetValue ("ModbusAddr", cfg.modbusAddr);
        rk.SetValue ("ModbusTimeout", cfg.modbusTimeout);
        rk.SetValue ("AddTimeout", cfg.addTimeout);
        //--- Current page -----------------
        rk.SetValue ("CurrentPage", cfg.currentPage);
        rk.SetValue ("LastMAC", cfg.lastMAC);
        rk.SetValue ("LastDevice", cfg.lastDevice);
        rk.SetValue ("LastSN", cfg.lastSN);
        //--- Graph Tab --------------------
        for (int i = 0; i < 6; i++)
          rk.SetValue ("ShowCurve"+i, cfg.graph.showCurve [i] ? 1 : 0);
        for (int i = 0; i < 4; i++)
          rk.SetValue ("ShowMeters"+i, cfg.graph.showMeters [i] ? 1 : 0);
        rk.SetValue ("CurrentGraph", cfg.graph.type);
        rk.SetValue ("FilterConst", cfg.graph.filter0Hz ? 1 : 0);
        rk.SetValue ("GraphLegend", cfg.graph.showLegend ? 1 : 0);
        rk.SetValue ("RotateVectors", cfg.graph.rotateVectors ? 1 : 0);
        rk.SetValue ("UpdateTime", cfg.graph.updateTime);
        rk.Close ();
      }
      catch (Exception) {
        // Errors are swallowed, and only the key is closed if it was opened.
        rk?.Close ();
      }
    }

    /// <summary>
    /// BinaryFormatter needs this class and every field's type, including the graph config, to be
    /// serializable.
    /// </summary>
    public static ENIPTestConfig Clone ()
    {
      MemoryStream ms;
      BinaryFormatter bf;
      ms = new MemoryStream ();
      bf = new BinaryFormatter ();
      bf.Serialize (ms, ENIPTestConfig.source);
      // The stream must be rewound after writing. Otherwise Deserialize starts at the end and
      // finds no data.
      ms.Seek (0, SeekOrigin.Begin);
      return (ENIPTestConfig) bf.Deserialize (ms);
    }

  }

}
