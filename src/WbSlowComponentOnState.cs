/*
 * Lowers the speed of the target components as a source component's state passes a threshold, and
 * restores it when the state falls back. The speed of the first target is recorded on the first
 * enable as the full speed. processInputs then sets every target each frame either to that value
 * or to a value eased toward speed. The private helpers read and write the state and speed fields
 * of the supported component types by checking each one's concrete type.
 */
using UnityEngine;

/// <summary>
/// Slows down a list of components when source component has reached the describeds state.
/// </summary>
public class WbSlowComponentOnState : WbVehicleComponent
{
    /// <summary>
    /// Width of the state band over which the speed eases from the recorded value to speed.
    /// </summary>
    public float lerpOffset = 0.1f;
    public WbVehicleComponent[] targetComponents;
    public WbVehicleComponent sourceComponent;
    public float state;
    public float speed;
    /// <summary>
    /// Recorded only while still 0, so later enables keep the first value, and all targets are
    /// restored to this single value.
    /// </summary>
    private float initialSpeed;

    public override void enableComponent(bool enabled)
    {
        if(enabled)
        {
            if (targetComponents.Length > 0 && initialSpeed == 0)
            {
                initialSpeed = getSpeed(targetComponents[0]);
            }
        }
    }

    public override void processInputs()
    {
        if (sourceComponent != null)
        {
            // The sign of the source's configured speed picks the direction. Positive slows
            // targets at or above state, negative at or below it, and a speed of 0 leaves the
            // targets untouched.
            if (getSpeed(sourceComponent) > 0)
            {
                if (getRotationState(sourceComponent) >= state)
                {
                    foreach (WbVehicleComponent targetComponent in targetComponents)
                    {
                        // Mathf.Lerp clamps its factor to 0..1. With state 0.5 and lerpOffset 0.1,
                        // a source state of 0.55 gives the midpoint between initialSpeed and
                        // speed, and 0.6 or more gives speed itself.
                        setSpeed(targetComponent, Mathf.Lerp(initialSpeed, speed, (getRotationState(sourceComponent) - state) / lerpOffset));
                    }
                }
                else
                {
                    foreach (WbVehicleComponent targetComponent in targetComponents)
                    {
                        setSpeed(targetComponent, initialSpeed);
                    }
                }
            }
            else if(getSpeed(sourceComponent) < 0)
            {
                if (getRotationState(sourceComponent) <= state)
                {
                    foreach (WbVehicleComponent targetComponent in targetComponents)
                    {
                        // Same easing mirrored: the distance below state drives the factor.
                        setSpeed(targetComponent, Mathf.Lerp(initialSpeed, speed, (state - getRotationState(sourceComponent)) / lerpOffset));
                    }
                }
                else
                {
                    foreach (WbVehicleComponent targetComponent in targetComponents)
                    {
                        setSpeed(targetComponent, initialSpeed);
                    }
                }
            }
        }
    }

    private float getRotationState(WbVehicleComponent component)
    {
        if(component is WbHookRotationComponent)
        {
            WbHookRotationComponent hookRotationComponent = (WbHookRotationComponent)component;
            return hookRotationComponent.rotationState;
        }
        else if (component is WbRotationLimitComponent)
        {
            WbRotationLimitComponent rotationLimitComponent = (WbRotationLimitComponent)component;
            return rotationLimitComponent.rotationState;
        }
        else if (component is WbTranslationComponent)
        {
            WbTranslationComponent translationComponent = (WbTranslationComponent) component;
            return translationComponent.translationState;
        }
        // Any other component type yields -1.
        return -1;
    }

    private void setSpeed(WbVehicleComponent component, float speed)
    {
        if (component is WbHookRotationComponent)
        {
            WbHookRotationComponent hookRotationComponent = (WbHookRotationComponent)component;
            hookRotationComponent.rotationSpeed = speed;
        }
        else if (component is WbRotationLimitComponent)
        {
            WbRotationLimitComponent rotationLimitComponent = (WbRotationLimitComponent)component;
            rotationLimitComponent.rotationSpeed = speed;
        }
        else if (component is WbTranslationComponent)
        {
            WbTranslationComponent translationComponent = (WbTranslationComponent)component;
            translationComponent.translationSpeed = speed;
        }
        else if (component is WbRotationFreeComponent)
        {
            WbRotationFreeComponent rotationFreeComponent = (WbRotationFreeComponent)component;
            rotationFreeComponent.rotationSpeed = speed;
        }
    }

    private float getSpeed(WbVehicleComponent component)
    {
        if (component is WbHookRotationComponent)
        {
            WbHookRotationComponent hookRotationComponent = (WbHookRotationComponent)component;
            return hookRotationComponent.rotationSpeed;
        }
        else if (component is WbRotationLimitComponent)
        {
            WbRotationLimitComponent rotationLimitComponent = (WbRotationLimitComponent)component;
            return rotationLimitComponent.rotationSpeed;
        }
        else if (component is WbTranslationComponent)
        {
            WbTranslationComponent translationComponent = (WbTranslationComponent)component;
            return translationComponent.translationSpeed;
        }
        else if (component is WbRotationFreeComponent)
        {
            WbRotationFreeComponent rotationFreeComponent = (WbRotationFreeComponent)component;
            return rotationFreeComponent.rotationSpeed;
        }
        // Types not listed here read as speed 0, which makes processInputs leave the targets
        // untouched for such a source.
        return 0f;
    }
}
