/*
 * Defines an attribute whose constructor takes one string and discards it, so the attribute
 * carries no data.
 */
using System;
using System.Windows;
using Renmelor.Pixort.Utility;
using Renmelor.Pixort.DomainModel;
using Renmelor.Pixort.Core;

namespace FolderBrowser
{
	class AssemblyInfoAttribute : Attribute
	{
        public AssemblyInfoAttribute(string str ) { }
	}
}
