// Stands in for the NuGet package CommunityToolkit.Maui (not served): ValidationBehavior and TextValidationBehavior.
using System.Text.RegularExpressions;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Behaviors;

[Flags]
public enum ValidationFlags
{
	None = 0,
	ValidateOnValueChanged = 8
}

/// <summary>Validates the attached input's Text each time it changes (with ValidateOnValueChanged) and sets
/// IsValid/IsNotValid and the element's Style (ValidStyle or InvalidStyle).</summary>
public abstract class ValidationBehavior : Behavior<VisualElement>
{
	public static readonly BindableProperty IsValidProperty =
		BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(ValidationBehavior), true, BindingMode.OneWayToSource,
			propertyChanged: (b, _, n) => ((ValidationBehavior)b).IsNotValid = !(bool)n);

	public static readonly BindableProperty IsNotValidProperty =
		BindableProperty.Create(nameof(IsNotValid), typeof(bool), typeof(ValidationBehavior), false, BindingMode.OneWayToSource);

	public static readonly BindableProperty ValidStyleProperty =
		BindableProperty.Create(nameof(ValidStyle), typeof(Style), typeof(ValidationBehavior));

	public static readonly BindableProperty InvalidStyleProperty =
		BindableProperty.Create(nameof(InvalidStyle), typeof(Style), typeof(ValidationBehavior));

	public static readonly BindableProperty FlagsProperty =
		BindableProperty.Create(nameof(Flags), typeof(ValidationFlags), typeof(ValidationBehavior), ValidationFlags.ValidateOnValueChanged);

	VisualElement? element;

	public bool IsValid
	{
		get => (bool)GetValue(IsValidProperty);
		set => SetValue(IsValidProperty, value);
	}

	public bool IsNotValid
	{
		get => (bool)GetValue(IsNotValidProperty);
		set => SetValue(IsNotValidProperty, value);
	}

	public Style? ValidStyle
	{
		get => (Style?)GetValue(ValidStyleProperty);
		set => SetValue(ValidStyleProperty, value);
	}

	public Style? InvalidStyle
	{
		get => (Style?)GetValue(InvalidStyleProperty);
		set => SetValue(InvalidStyleProperty, value);
	}

	public ValidationFlags Flags
	{
		get => (ValidationFlags)GetValue(FlagsProperty);
		set => SetValue(FlagsProperty, value);
	}

	protected abstract bool Validate(string? text);

	protected override void OnAttachedTo(VisualElement bindable)
	{
		base.OnAttachedTo(bindable);
		element = bindable;
		bindable.PropertyChanged += OnElementPropertyChanged;
	}

	protected override void OnDetachingFrom(VisualElement bindable)
	{
		bindable.PropertyChanged -= OnElementPropertyChanged;
		element = null;
		base.OnDetachingFrom(bindable);
	}

	void OnElementPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		if (e.PropertyName == InputView.TextProperty.PropertyName && Flags.HasFlag(ValidationFlags.ValidateOnValueChanged))
			ForceValidate();
	}

	/// <summary>Validates the attached element's current Text now.</summary>
	void ForceValidate()
	{
		if (element is null)
			return;
		IsValid = Validate((element as InputView)?.Text);
		var style = IsValid ? ValidStyle : InvalidStyle;
		if (style is not null)
			element.Style = style;
	}
}

/// <summary>Text is valid when at least MinimumLength long and, if RegexPattern is set, matching it.</summary>
public class TextValidationBehavior : ValidationBehavior
{
	public static readonly BindableProperty MinimumLengthProperty =
		BindableProperty.Create(nameof(MinimumLength), typeof(int), typeof(TextValidationBehavior), 0);

	public static readonly BindableProperty RegexPatternProperty =
		BindableProperty.Create(nameof(RegexPattern), typeof(string), typeof(TextValidationBehavior));

	public int MinimumLength
	{
		get => (int)GetValue(MinimumLengthProperty);
		set => SetValue(MinimumLengthProperty, value);
	}

	public string? RegexPattern
	{
		get => (string?)GetValue(RegexPatternProperty);
		set => SetValue(RegexPatternProperty, value);
	}

	protected override bool Validate(string? text)
	{
		text ??= string.Empty;
		if (text.Length < MinimumLength)
			return false;
		return string.IsNullOrEmpty(RegexPattern) || Regex.IsMatch(text, RegexPattern);
	}
}
