using System;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

using System.Xml.Serialization;

using House_of_Spice.Screen;

namespace House_of_Spice.Storage
{
    public class StorageManager
    {
        #region Variables Declaration
        public static StorageDevice StorageDevice = null;
        public static bool isLoading = false;

        public static bool isSaving = false;

        public static bool notUseStorage = false;

        public static HiscoreXML myHiscore;

        public static MyGameConfigXML myConfig;

        public static string test123;
        #endregion


        #region Hi Score
       
        public static void LoadHiscore()
        {
            if (StorageDevice != null && StorageDevice.IsConnected)
            {
                // If we already have a connected storage device, 
                // we can skip the device selector.
                LoadHighScoresCallback(null);
            }
            else
            {
                // Otherwise, we need to prompt for a device.
                Guide.BeginShowStorageDeviceSelector(LoadHighScoresCallback, null);
            }
        }

        /// <summary>
        /// Callback from the storage device selector.
        /// </summary>
        public static void LoadHighScoresCallback(IAsyncResult result)
        {
            try
            {
                // Convert the result to a storage device.
                if ((result != null) && result.IsCompleted)
                {
                    StorageDevice =
                        Guide.EndShowStorageDeviceSelector(result);
                }

                // Do we have a storage device yet?
                if ((StorageDevice != null) && StorageDevice.IsConnected)
                {
                    // Open the container.
                    using (StorageContainer container =
                        StorageDevice.OpenContainer("HOS1"))
                    {
                        // Build the filename and read from the file.
                        string filename = Path.Combine(container.Path,
                            ((Gamer.SignedInGamers[ScreenManager.pressStartPlayer]) == null ? "" : (Gamer.SignedInGamers[ScreenManager.pressStartPlayer]).ToString()) + "_highscores.xml");

                        string configname = Path.Combine(container.Path,
                            ((Gamer.SignedInGamers[ScreenManager.pressStartPlayer]) == null ? "" : (Gamer.SignedInGamers[ScreenManager.pressStartPlayer]).ToString()) + "_configs.xml");

                        myConfig = LoadXMLConfig(configname);
                        myHiscore = LoadXMLHiscore(filename);
                        notUseStorage = false;
                        test123 = "1";
                        // close the container
                    }
                }
                else
                {
                    myHiscore = new HiscoreXML();
                    myConfig = LoadXMLConfigBlank();
                    notUseStorage = true;
                    test123 = "2 ";
                }

                isLoading = false; // cool we finally done loading
            }
            catch(Exception ex)
            {
                myHiscore = new HiscoreXML();
                myConfig = LoadXMLConfigBlank();
                notUseStorage = true;
                isLoading = false; // cool we finally done loading

                test123 = ex.ToString();
            }          
        }

        /// <summary>
        /// Reads hiscores from file, or creates an empty list.
        /// </summary>
        public static HiscoreXML LoadXMLHiscore(string path)
        {
            HiscoreXML ret;

                    // open a stream for the path
                    if (File.Exists(path))
                    {
                        Stream xmlFile = File.OpenRead(path);

                        XmlSerializer serializer = new XmlSerializer(typeof(HiscoreXML));

                        ret = (HiscoreXML)serializer.Deserialize(xmlFile);
                       
                        xmlFile.Close(); // close the stream
                    }
                    // If the file doesn't exist, create an empty list.
                    else
                    {
                        ret = new HiscoreXML();
                    }        

            return ret;
        }
        #endregion

        #region HiScore Saving
        public static void SaveHiscore()
        {
            if (notUseStorage)
            {
                isSaving = false; // cool complete
                return;
            }

            isSaving = true;

            if (StorageDevice != null && StorageDevice.IsConnected)
            {
                // If we already have a connected storage device, 
                // we can skip the device selector.
                SaveHighScoresCallback(null);
            }
            else
            {
                // Otherwise, we need to prompt for a device.
                Guide.BeginShowStorageDeviceSelector(SaveHighScoresCallback, null);
            }
        } 

        public static void SaveHighScoresCallback(IAsyncResult result)
        {
            try
            {
                // Convert the result to a storage device.
                if ((result != null) && result.IsCompleted)
                {
                    StorageDevice =
                        Guide.EndShowStorageDeviceSelector(result);
                }

                // Do we have a storage device yet?
                if ((StorageDevice != null) && StorageDevice.IsConnected)
                {
                    // Open the container.
                    using (StorageContainer container =
                        StorageDevice.OpenContainer("HOS1"))
                    {
                        string filename = Path.Combine(container.Path,
                            ((Gamer.SignedInGamers[ScreenManager.pressStartPlayer]) == null ? "" : (Gamer.SignedInGamers[ScreenManager.pressStartPlayer]).ToString()) + "_highscores.xml");

                       

                        // Build the filename and save to the file.
                        SaveXMLHiscore(filename);
                        notUseStorage = false;

                        // close the container

                    }
                }
                else
                {
                    notUseStorage = true;
                }

                isSaving = false; // cool complete
            }
            catch
            {
                notUseStorage = true;
                isSaving = false; // cool complete
            }
        }

        /// <summary>
        /// Writes hiscores to file.
        /// </summary>
        public static void SaveXMLHiscore(string path)
        {
            // create a stream for the path
            Stream xmlFile = File.Create(path);   

            XmlSerializer serializer = new XmlSerializer(typeof(HiscoreXML));

            serializer.Serialize(xmlFile, myHiscore);

            xmlFile.Close(); // close the stream
        }
        #endregion



        #region Loading and Saving of Config XML
        public static void LoadConfig()
        {
            if (StorageDevice != null && StorageDevice.IsConnected)
            {
                // If we already have a connected storage device, 
                // we can skip the device selector.
                LoadConfigCallback(null);
            }
            else
            {
                // Otherwise, we need to prompt for a device.
                Guide.BeginShowStorageDeviceSelector(LoadConfigCallback, null);
            }
        }

        public static void LoadConfigCallback(IAsyncResult result)
        {

            // Convert the result to a storage device.
            if ((result != null) && result.IsCompleted)
            {
                StorageDevice =
                    Guide.EndShowStorageDeviceSelector(result);
            }

            // Do we have a storage device yet?
            if ((StorageDevice != null) && StorageDevice.IsConnected)
            {
                // Open the container.
                using (StorageContainer container =
                    StorageDevice.OpenContainer("HOS1"))
                {
                    string configname = Path.Combine(container.Path,
                        ((Gamer.SignedInGamers[ScreenManager.pressStartPlayer]) == null ? "" : (Gamer.SignedInGamers[ScreenManager.pressStartPlayer]).ToString()) + "_configs.xml");

                    myConfig = LoadXMLConfig(configname);

                    // close the container
                }
            }
            else
            {
                myConfig = LoadXMLConfigBlank();
            }
        }

        /// <summary>
        /// Reads config xml from file
        /// </summary>
        public static MyGameConfigXML LoadXMLConfig(string path)
        {
            MyGameConfigXML ret;

            // open a stream for the path
            if (File.Exists(path))
            {
                Stream xmlFile = File.OpenRead(path);

                XmlSerializer serializer = new XmlSerializer(typeof(MyGameConfigXML));

                ret = (MyGameConfigXML)serializer.Deserialize(xmlFile);

                xmlFile.Close(); // close the stream
            }
            // If the file doesn't exist, create a blank config.
            else
            {
                ret = LoadXMLConfigBlank();
            }

            return ret;
        }

        public static MyGameConfigXML LoadXMLConfigBlank()
        {
            MyGameConfigXML myData = new MyGameConfigXML();

            myData.SoundEnable = true;

            myData.player1 = new PlayerDataXML();
            myData.player1.curIndex = 0;

            myData.player1.curSpeed = 1.6f;

            myData.player1.isInvert = false;

            myData.player2 = new PlayerDataXML();
            myData.player2.curIndex = 0;

            myData.player2.curSpeed = 1.6f;

            myData.player2.isInvert = false;

            myData.player3 = new PlayerDataXML();
            myData.player3.curIndex = 0;

            myData.player3.curSpeed = 1.6f;

            myData.player3.isInvert = false;


            myData.player4 = new PlayerDataXML();
            myData.player4.curIndex = 0;

            myData.player4.curSpeed = 1.6f;

            myData.player4.isInvert = false;

            return myData;
        }

        public static void SaveConfig()
        {
            if (notUseStorage)
            {
                isSaving = false; // cool complete
                return;
            }

            isSaving = true;

            if (StorageDevice != null && StorageDevice.IsConnected)
            {
                // If we already have a connected storage device, 
                // we can skip the device selector.
                SaveConfigCallback(null);
            }
            else
            {
                // Otherwise, we need to prompt for a device.
                Guide.BeginShowStorageDeviceSelector(SaveConfigCallback, null);
            }
        }

        public static void SaveConfigCallback(IAsyncResult result)
        {
            try
            {
                // Convert the result to a storage device.
                if ((result != null) && result.IsCompleted)
                {
                    StorageDevice =
                        Guide.EndShowStorageDeviceSelector(result);
                }

                // Do we have a storage device yet?
                if ((StorageDevice != null) && StorageDevice.IsConnected)
                {
                    // Open the container.
                    using (StorageContainer container =
                        StorageDevice.OpenContainer("HOS1"))
                    {
                        string configname = Path.Combine(container.Path,
                            ((Gamer.SignedInGamers[ScreenManager.pressStartPlayer]) == null ? "" : (Gamer.SignedInGamers[ScreenManager.pressStartPlayer]).ToString()) + "_configs.xml");

                        SaveXMLConfig(configname);
                        notUseStorage = false;
                        // close the container                  

                    }
                }
                else
                {
                    notUseStorage = true;
                }

                isSaving = false; // cool complete
            }
            catch
            {
                notUseStorage = true;
                isSaving = false; // cool complete
            }
        }

        /// <summary>
        /// Writes config XML to file.
        /// </summary>
        public static void SaveXMLConfig(string path)
        {
            // create a stream for the path
            Stream xmlFile = File.Create(path);

            XmlSerializer serializer = new XmlSerializer(typeof(MyGameConfigXML));

            serializer.Serialize(xmlFile, myConfig);

            xmlFile.Close(); // close the stream 
        }
        #endregion
    }
}
