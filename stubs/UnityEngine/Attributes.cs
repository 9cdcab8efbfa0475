// Stand-in for Unity's script attributes (engine not available here): markers read by SceneData, RequireComponent read by AddComponent.
using System;

namespace UnityEngine
{
	public sealed class SerializeField : Attribute { }
	public sealed class HideInInspector : Attribute { }
	public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	/// <summary>
	/// Min and max are dropped, unlike Unity's RangeAttribute, which keeps them as fields.
	/// </summary>
	public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	public sealed class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type type) { m_Type0 = type; } }
}

namespace UnityEngine.Serialization
{
	public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
