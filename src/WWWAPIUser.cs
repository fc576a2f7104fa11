/*
 * Twenty-seven members numbered 0 to 26 in declaration order, so inserting or reordering members
 * shifts the numeric value of every member after it.
 */
using UnityEngine;

public enum WWWAPIUser {
    createPlayer,
    accesiblePlayerValues,
    login,
    loginB2B,
    fbLogin,
    forgottenPassword,
    resetPassword,
    createEvent,
    getTime,
    getProgression,
    setProgression,
    getSurveys,
    setSurveys,
    setUsername,
    setPassword,
    getPseudo,
    setPseudo,
    getValues,
    setValues,
    setProfile,
    createUser,
    createDemoUser,
    autologin,
    autologinB2B,
    deleteAccount,
    registerPushToken,
    logout
}
