<%@ WebService Language="C#" Class="selraria.syrolin.Service1" %>
