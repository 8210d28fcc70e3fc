/*
 * Reads a per-field alias string from enum members and steps an enum value to its next member.
 */
using System;
using System.Linq;


/// <summary>
/// 属性記述子です。
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public sealed class AliasNameAttribute : Attribute
{
	public AliasNameAttribute(string aliasName)
	{
		this.AliasName = aliasName;
	}

	public string AliasName { get; private set; }
}

/// <summary>
/// Enum型の拡張メソッドを定義します。
/// </summary>
public static class EnumExtensions
{
	/// <summary>
	/// 指定した条件に該当する場合は例外を発生させる。
	/// </summary>
	/// <typeparam name="T">対象の型</typeparam>
	/// <param name="value">判定対象の値。</param>
	/// <param name="predicate">判定に使用する言明 関数。</param>
	/// <param name="exception">判定に該当した場合に発生される例外。</param>
	/// <returns>該当しなかった場合はそのままのオブジェクト</returns>
	private static T ThrowIf<T>(this T value, Func<T, bool> predicate, Exception exception)
	{
		if (predicate(value))
		{
			throw exception;
		}
		return value;
	}

	/// <summary>
	/// 属性を取得します。
	/// </summary>
	/// <param name="value">列挙型の値。</param>
	/// <returns>エイリアス。</returns>
	public static string ToAliasName(this Enum value)
	{
		// Finds the field named by the value's text and throws ArgumentException when that field
		// has no AliasName attribute.
		return value
			.GetType().GetField(value.ToString())
			.GetCustomAttributes(typeof(AliasNameAttribute), false)
			.Cast<AliasNameAttribute>()
			.FirstOrDefault()
			.ThrowIf(a => a == null, new ArgumentException("属性が設定されていません。"))
			.AliasName;
	}

	public static TSource Next<TSource>(this TSource value, bool isLoop) where TSource : struct
	{
		var values = Enum.GetValues(value.GetType()).Cast<TSource>().ToList();

		// GetValues orders members by underlying value; a value not found gives -1 + 1 = 0, the
		// first member.
		int index = values.IndexOf(value) + 1;
		if(isLoop && index >= values.Count) { index = 0; }

		// For {A, B, C}, C with isLoop gives A; without it, Skip leaves nothing and the result is
		// default, the zero value.
		return values.Skip(index).Take(1).FirstOrDefault();
	}
}
