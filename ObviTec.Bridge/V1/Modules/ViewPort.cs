/*
 * Relays viewport events from the messaging service to the web page. SubscribeToMessages registers
 * one handler each for scroll, resize and orientation bridge requests, with this module as the
 * subscriber, and UnsubscribeFromMessages removes those same three. Each handler builds a
 * JavascriptCallback that names a page function. It passes that callback, together with the
 * module's method name, to CallJavascriptFunction from ModuleBase.
 */
using System;
using ObviTec.Bridge.V1.Attributes;
using ObviTec.Bridge.V1.Models;
using ObviTec.Data.Messages;
using ObviTec.Data.Messages.ViewPort;
using ObviTec.Data.Models.ViewPort;

namespace ObviTec.Bridge.V1.Modules
{
    public class ViewPort : ModuleBase
    {
        protected override void SubscribeToMessages()
        {
            _messagingService.Subscribe<ScrollEventBridgeRequest>(this, message =>
            {
                ScrollEvent();
            });

            _messagingService.Subscribe<ResizeEventBridgeRequest>(this, message =>
            {
                ResizeEvent(message.Model as ResizeEventModel);
            });

            _messagingService.Subscribe<OrientationEventBridgeRequest>(this, message =>
            {
                OrientationEvent(message.Model as OrientationEventModel);
            });
        }

        protected override void UnsubscribeFromMessages()
        {
            _messagingService.Unsubscribe<ScrollEventBridgeRequest>(this);
            _messagingService.Unsubscribe<ResizeEventBridgeRequest>(this);
            _messagingService.Unsubscribe<OrientationEventBridgeRequest>(this);
        }

        [ExportCallback]
        void ScrollEvent()
        {
            // Scroll sends no Args, so the array stays null.
            CallJavascriptFunction(
                new JavascriptCallback()
                {
                    FunctionName = "scroll"
                },
                "ScrollEvent"
            );
        }

        [ExportCallback]
        void ResizeEvent(ResizeEventModel model)
        {
            // Width and height go unquoted, so a width of 320 and a height of 480 become the
            // string arguments 320 and 480.
            CallJavascriptFunction(
                new JavascriptCallback()
                {
                    FunctionName = "resize",
                    Args = new string[] {
                        String.Format("{0}", model.Width),
                        String.Format("{0}", model.Height)
                    }
                },
                "ResizeEvent"
            );
        }

        [ExportCallback]
        void OrientationEvent(OrientationEventModel model)
        {
            // Orientation is wrapped in single quotes, so a value X is sent as 'X', a quoted
            // string rather than a bare word.
            CallJavascriptFunction(
                new JavascriptCallback()
                {
                    FunctionName = "orientation",
                    Args = new string[] {
                        String.Format("'{0}'", model.Orientation),
                    }
                },
                "OrientationEvent"
            );
        }

    }
}
