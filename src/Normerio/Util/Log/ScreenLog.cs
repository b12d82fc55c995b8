/*
 * Mirrors Unity log messages into a Text while enabled. Each message becomes a colour-tagged
 * rich-text line in a queue, and the whole queue is rejoined into logText on every message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Normerio.Util.Log
{
	public class ScreenLog : MonoBehaviour
	{
		public Text logText;
		
		string log = string.Empty;
		Queue logQueue = new Queue();

		[Header("Colors")]
		public Color infoColor;
		public Color warningColor;
		public Color errorColor;
		
		void OnEnable() {
			Application.logMessageReceived += HandleLog;
		}

		void OnDisable() {
			Application.logMessageReceived -= HandleLog;
		}

		void HandleLog(string logString, string stackTrace, LogType type) {
			// Assert messages are dropped before any formatting.
			if (type == LogType.Assert)
				return;

			string newString;
			Color currentColor = infoColor;
			if (type == LogType.Warning)
				currentColor = warningColor;
			else if (type == LogType.Error || type == LogType.Exception)
				currentColor = errorColor;
			
			string htmlColor = ColorUtility.ToHtmlStringRGB(currentColor);
			
			// For a Warning "x" with a pure yellow warningColor this yields "\n
			// <color='#FFFF00'>[Warning] : x</color>".
			newString = string.Format("\n <color='#{0}'>[{1}] : {2}</color>", htmlColor, type.ToString(), logString);
			logQueue.Enqueue(newString);

			// Only exceptions add a second queued line, holding the stack trace in the same
			// colour.
			if (type == LogType.Exception) {
				newString = string.Format("\n <color='#{0}'>{1}</color>", htmlColor, stackTrace);
				logQueue.Enqueue(newString);
			}

			log = string.Empty;
			
			foreach (string temp in logQueue) {
				log += temp;
			}
			
			logText.text = log;
		}
	}
}
