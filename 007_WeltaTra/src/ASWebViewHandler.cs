using Microsoft.Maui.Handlers;
