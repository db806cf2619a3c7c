/*
 * Declares the contracts for ADF actions and for data-layout settings. The three action interfaces
 * share one Execute signature that takes an identifier, the current value and a cursor position;
 * they differ only in their result type. Both layout-setting interfaces write themselves to XML
 * and read themselves back under a key the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace TalsaVio.ADF
{
	public interface IDataModification
	{
		DataModificationResult Execute(string aimIdentifier, string currentValue, int currentCursorPosition);
	}
}

namespace TalsaVio.ADF
{
	public interface IDataModificationRemove
	{
		string ClassNameToRemove { get; }
	}
}

namespace TalsaVio.ADF
{
	public interface ICursorMovement
	{
		CursorMovementResult Execute(string aimIdentifier, string currentValue, int currentCursorPosition);
	}
}

namespace TalsaVio.ADF
{
	public interface IDataCopy
	{
		DataCopyResult Execute(string aimIdentifier, string currentValue, int currentCursorPosition);
	}
}

namespace TalsaVio.ADF
{
	public enum ActionResult
	{
		Success,
		Error,
		Cancel,
		Failed,
		NoValueReturned,
		ValueReturned
	}
}

namespace TalsaVio.Settings.DataLayout
{
	public interface IDataLayoutSetting
	{
		string Type { get; set; }

		string GetClassName { get; }

		/// <summary>
		/// Each column exposes the same WriteToXml and ReadFromXml pair with a key, so a layout can
		/// persist its columns through them.
		/// </summary>
		List<ILayoutColumnSetting> DataLayoutColumns { get; set; }

		void WriteToXml(XmlWriter writer, string key);

		void ReadFromXml(XmlNode node, string key);
	}
}

namespace TalsaVio.Settings.DataLayout
{
	public interface ILayoutColumnSetting
	{
		string GetClassName { get; }

		void WriteToXml(XmlWriter writer, string key);

		void ReadFromXml(XmlNode node, string key);
	}
}
