// Stand-in for the router's Sage.Messaging types, which the host that loads this plug-in hands in.
using System;
using System.Xml.XPath;

namespace Sage.Messaging
{
	/// <summary>
	/// Creates the target of a message; the router calls it
	/// </summary>
	public interface IMessageTargetFactory
	{
		object Create(IRoutingCatalogTarget catTarget, string msgTypeDescriptor, object msgData);
	}

	/// <summary>
	/// Where and how a message target is created
	/// </summary>
	public interface IRoutingCatalogTarget
	{
		string ExecutionEnvironment { get; }
		string QualifiedTypeName { get; }
		string Location { get; }
		string URI { get; }
	}

	/// <summary>
	/// A target from the routing catalog
	/// </summary>
	public class RoutingCatalogTarget : IRoutingCatalogTarget
	{
		public string ExecutionEnvironment { get; set; }
		public string QualifiedTypeName { get; set; }
		public string Location { get; set; }
		public string URI { get; set; }
		public string Assembly { get; set; }
		public string Codebase { get; set; }

		/// <summary>
		/// The codebase with environment variables expanded
		/// </summary>
		public string ExpandedCodebasePath
		{
			get
			{
				return Codebase == null ? null : Environment.ExpandEnvironmentVariables(Codebase);
			}
		}
	}

	/// <summary>
	/// Reads a message type descriptor
	/// </summary>
	public interface IMessageTypeDescriptorReader
	{
		IMessageTypeDescriptorIterator Select(string xpath);
	}

	/// <summary>
	/// Walks the nodes that a descriptor query selected
	/// </summary>
	public interface IMessageTypeDescriptorIterator
	{
		bool MoveNext();
		string GetAttribute(string name);
		string Value { get; }
	}

	/// <summary>
	/// Runs XPath queries on the descriptor's XML
	/// </summary>
	public class MessageTypeDescriptorReader : IMessageTypeDescriptorReader
	{
		private XPathNavigator _navigator;

		public MessageTypeDescriptorReader(string xml)
		{
			_navigator = new XPathDocument(new System.IO.StringReader(xml)).CreateNavigator();
		}

		public IMessageTypeDescriptorIterator Select(string xpath)
		{
			return new Iterator(_navigator.Select(xpath));
		}

		#region Iterator
		private class Iterator : IMessageTypeDescriptorIterator
		{
			private XPathNodeIterator _nodes;

			public Iterator(XPathNodeIterator nodes)
			{
				_nodes = nodes;
			}

			public bool MoveNext()
			{
				return _nodes.MoveNext();
			}

			public string GetAttribute(string name)
			{
				return _nodes.Current.GetAttribute(name, "");
			}

			public string Value
			{
				get { return _nodes.Current.Value; }
			}
		}
		#endregion
	}

	/// <summary>
	/// A message target could not be invoked
	/// </summary>
	public class MessageTargetInvokeException : Exception
	{
		public MessageTargetInvokeException(string message) : base(message)
		{
		}
	}
}
