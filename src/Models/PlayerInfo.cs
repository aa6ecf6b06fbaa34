/*
 * Describes one player in a progress race and converts it to and from a space-separated string.
 */
using System;
using System.Text;
using UnityEngine;

namespace Pics.Models
{
    public class PlayerInfo
    {
        private const char Delimeter = ' ';

        public string Id;
        public bool IsBot;
        public int CurrentLevel;
        public int Speed = 100;

        public PlayerInfo()
        {
        }

        /// <summary>
        /// Expects the Description format, e.g. "abc 12 False 100". On any error Id becomes null
        /// and the error is logged. Fields parsed before the failure keep their values.
        /// </summary>
        public PlayerInfo(string description)
        {
            try
            {
                string[] parts = description.Split(Delimeter);
                Id = parts[0];
                CurrentLevel = int.Parse(parts[1]);
                IsBot = bool.Parse(parts[2]);
                Speed = int.Parse(parts[3]);
            }
            catch (Exception exception)
            {
                Id = null;
                Debug.LogError("Failed to parse PlayerInfo: " + description + ". Exception: " + exception);
            }
        }

        public PlayerInfo(string id, int currentLevel, bool isBot, int speed = 100)
        {
            Id = id;
            CurrentLevel = currentLevel;
            IsBot = isBot;
            Speed = speed;
        }

        /// <summary>
        /// A bool prints as True or False, which bool.Parse reads back.
        /// </summary>
        public string Description()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Id).Append(Delimeter).Append(CurrentLevel).Append(Delimeter).Append(IsBot).Append(Delimeter).Append(Speed);
            return sb.ToString();
        }
    }
}
