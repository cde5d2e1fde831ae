// Stands in for the NuGet package CommunityToolkit.Maui (not served): EventToCommandBehavior.
using System.Reflection;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Behaviors;

/// <summary>Runs Command when the named event of the attached element fires; the parameter is CommandParameter, else the event args.</summary>
public class EventToCommandBehavior : Behavior<VisualElement>
{
	public static readonly BindableProperty EventNameProperty =
		BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), null,
			propertyChanged: (b, _, _) => ((EventToCommandBehavior)b).Subscribe());

	public static readonly BindableProperty CommandProperty =
		BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

	public static readonly BindableProperty CommandParameterProperty =
		BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

	static readonly MethodInfo onEventMethod =
		typeof(EventToCommandBehavior).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic)!;

	VisualElement? element;
	EventInfo? eventInfo;
	Delegate? handler;

	public string? EventName
	{
		get => (string?)GetValue(EventNameProperty);
		set => SetValue(EventNameProperty, value);
	}

	public ICommand? Command
	{
		get => (ICommand?)GetValue(CommandProperty);
		set => SetValue(CommandProperty, value);
	}

	public object? CommandParameter
	{
		get => GetValue(CommandParameterProperty);
		set => SetValue(CommandParameterProperty, value);
	}

	protected override void OnAttachedTo(VisualElement bindable)
	{
		base.OnAttachedTo(bindable);
		element = bindable;
		Subscribe();
	}

	protected override void OnDetachingFrom(VisualElement bindable)
	{
		Unsubscribe();
		element = null;
		base.OnDetachingFrom(bindable);
	}

	/// <summary>The value the command gets for these event args when CommandParameter is not set.</summary>
	protected virtual object? GetParameter(object? eventArgs) => eventArgs;

	void Subscribe()
	{
		Unsubscribe();
		if (element is null || string.IsNullOrWhiteSpace(EventName))
			return;
		eventInfo = element.GetType().GetRuntimeEvent(EventName);
		if (eventInfo is null)
		{
			// An event the element doesn't have is told on the console and the command is never run.
			Console.Error.WriteLine($"{nameof(EventToCommandBehavior)}: no event '{EventName}' on {element.GetType().Name}.");
			return;
		}
		handler = onEventMethod.CreateDelegate(eventInfo.EventHandlerType!, this);
		eventInfo.AddEventHandler(element, handler);
	}

	void Unsubscribe()
	{
		if (element is not null && eventInfo is not null && handler is not null)
			eventInfo.RemoveEventHandler(element, handler);
		eventInfo = null;
		handler = null;
	}

	void OnEvent(object? sender, object? eventArgs)
	{
		var command = Command;
		if (command is null)
			return;
		var parameter = CommandParameter ?? GetParameter(eventArgs);
		if (command.CanExecute(parameter))
			command.Execute(parameter);
	}
}

/// <summary>EventToCommandBehavior whose command gets the event args as TType (default when they are not TType).</summary>
public class EventToCommandBehavior<TType> : EventToCommandBehavior
{
	protected override object? GetParameter(object? eventArgs) => eventArgs is TType value ? value : default(TType);
}
