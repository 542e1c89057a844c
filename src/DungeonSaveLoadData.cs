/*
 * Writes and reads one binary save file in Application.persistentDataPath with BinaryFormatter.
 * SaveGameData copies a GameStatusScript into a GameStatus and writes it; LoadGameData reads the
 * stored GameStatus back, or returns null when there is no file. Reading goes through
 * SaveGameBinder, which limits the types the formatter may create.
 */
using System;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class DungeonSaveLoadData
{
    public static void SaveGameData(GameStatusScript saveGameStatusScript)
    {
        GameStatus gameStatus = new GameStatus(saveGameStatusScript);
        string path = Application.persistentDataPath + "/BranolixDungeon3.sav";
        // FileMode.Create truncates an existing file, so each save replaces the previous one.
        FileStream stream = new FileStream(path, FileMode.Create);

        BinaryFormatter formatter = new BinaryFormatter();

        formatter.Serialize(stream, gameStatus);
        stream.Close();
    }

    public static GameStatus LoadGameData()
    {
        string path = Application.persistentDataPath + "/BranolixDungeon3.sav";
        if(File.Exists(path))
        {
            FileStream stream = new FileStream(path, FileMode.Open);

            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new SaveGameBinder();

            GameStatus gameStatus = (GameStatus)formatter.Deserialize(stream);
            stream.Close();

            return gameStatus;

        }
        
        // Callers get null rather than an exception when nothing has been saved yet.
        return null;
        
    }

    private sealed class SaveGameBinder : SerializationBinder
    {
        /// <summary>
        /// GameStatus is matched by full name alone, whatever assembly the file names; every other
        /// type must pass IsAllowed, or the load throws SerializationException.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(GameStatus).FullName)
            {
                return typeof(GameStatus);
            }

            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (IsAllowed(type))
            {
                return type;
            }

            throw new SerializationException("Unexpected type in save file: " + typeName);
        }

        /// <summary>
        /// Accepts GameStatus, arrays of accepted types, System.Collections.Generic types from the
        /// core library whose type arguments are all accepted, primitives, string, decimal and
        /// DateTime. A null type, meaning the name did not resolve, is refused.
        /// </summary>
        private static bool IsAllowed(Type type)
        {
            if (type == null)
            {
                return false;
            }

            if (type == typeof(GameStatus))
            {
                return true;
            }

            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }

            if (type.IsGenericType && type.Assembly == typeof(object).Assembly &&
                type.Namespace == "System.Collections.Generic")
            {
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                    {
                        return false;
                    }
                }
                return true;
            }

            return type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
        }
    }
}
